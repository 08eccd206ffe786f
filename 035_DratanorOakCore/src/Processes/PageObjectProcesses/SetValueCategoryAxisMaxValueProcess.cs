/*
 * Sets the maximum of a chart's category axis as a value paired with an AxisValueMode. Plots
 * without a category axis leave the chart unchanged. An automatic axis is converted to value-axis
 * settings first, and any other axis type throws InvalidOperationException. The new axis is
 * written back through the plot definition, the structure and the chart, in that order.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using System;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetValueCategoryAxisMaxValueProcess : IProcess<ChartObject, ChartObject>
{
    private readonly ModableValue<double, AxisValueMode> _maxValue;

    public SetValueCategoryAxisMaxValueProcess(ModableValue<double, AxisValueMode> maxValue)
    {
        _maxValue = maxValue;
    }

    public ChartObject Resolve(ChartObject chartObject)
    {
        if (chartObject == null)
            throw new ArgumentNullException(nameof(chartObject));

        // Fetch Plot & axis
        if (chartObject.Structure.PlotDefinition is not IPlotDefinitionWithCategoryAxis plotDefinitionWithCategoryAxis)
            return chartObject;

        var axis = plotDefinitionWithCategoryAxis.CategoryAxis;

        // Ensure ValueCategoryAxisSettings
        if (axis is not ValueCategoryAxisSettings valueAxis)
        {
            // Because of this conversion, setting a maximum on an automatic axis also turns it
            // into a value axis in the returned chart.
            if (axis is AutomaticCategoryAxisSettings automaticAxis)
                valueAxis = automaticAxis.ToValueCategoryAxisSettings();
            else
                throw new InvalidOperationException("Invalid axis type");
        }

        return valueAxis
            .WithMaxValue(_maxValue)
            .Pipe(plotDefinitionWithCategoryAxis.WithCategoryAxis)
            .Pipe(chartObject.Structure.WithPlotDefinition)
            .Pipe(chartObject.WithStructure);
    }
}
