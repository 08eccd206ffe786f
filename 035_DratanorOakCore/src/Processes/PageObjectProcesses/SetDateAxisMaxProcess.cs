/*
 * Sets the maximum of a chart's date category axis together with its value mode. Only plot
 * definitions that have a category axis are touched. An automatic axis is first converted to date
 * axis settings, and a date axis is used as is. Any other axis, or a plot without one, leaves the
 * chart unchanged.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using System;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetDateAxisMaxProcess : IProcess<ChartObject, ChartObject>
{
    public SetDateAxisMaxProcess(DateTime maxValue, AxisValueMode axisValueMode)
    {
        MaxValue = maxValue;
        AxisValueMode = axisValueMode;
    }

    public AxisValueMode AxisValueMode { get; }
    public DateTime MaxValue { get; }

    /// <summary>
    /// Wraps value and mode in a ModableValue and copies the axis settings with the new maximum. It
    /// then rebuilds the plot definition, the structure and the chart in that order, since each is
    /// set through a With method on the one above it.
    /// </summary>
    private ChartObject UpdateChartObjectWithMaxValue(ChartObject chartObject, IPlotDefinitionWithCategoryAxis definition, DateCategoryAxisSettings settings)
    {
        var newMaxValue = Modification.ModableValue<DateTime, AxisValueMode>.Create(MaxValue, AxisValueMode);
        var newAxisSettings = settings with { MaxValue = newMaxValue };
        var newDefinition = definition.WithCategoryAxis(newAxisSettings);
        var newStructure = chartObject.Structure.WithPlotDefinition(newDefinition);
        return chartObject.WithStructure(newStructure);
    }

    public ChartObject Resolve(ChartObject input)
    {
        if (input.Structure.PlotDefinition is IPlotDefinitionWithCategoryAxis definition)
        {
            // The converted settings replace the automatic axis, so after a maximum is set the
            // chart holds a date axis instead.
            if (definition.CategoryAxis is AutomaticCategoryAxisSettings automaticCategoryAxisSettings)
            {
                var dateSettings = automaticCategoryAxisSettings.ToDateCategoryAxisSettings();
                return UpdateChartObjectWithMaxValue(input, definition, dateSettings);
            }

            // A date axis keeps its other settings, such as any minimum, because the copy changes
            // only MaxValue.
            if (definition.CategoryAxis is DateCategoryAxisSettings dateCategoryAxisSettings)
            {
                return UpdateChartObjectWithMaxValue(input, definition, dateCategoryAxisSettings);
            }
        }

        return input;
    }
}
