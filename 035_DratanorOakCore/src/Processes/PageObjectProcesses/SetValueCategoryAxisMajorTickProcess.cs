/*
 * Sets the major tick interval on a chart's category axis. Charts whose plot has no category axis
 * come back unchanged. An automatic axis is first converted to value-axis settings, and any other
 * non-value axis throws InvalidOperationException. The updated axis is then threaded back through
 * the plot definition, the structure and the chart.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using System;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetValueCategoryAxisMajorTickProcess : IProcess<ChartObject, ChartObject>
{
    private readonly ModableValue<double> _majorTick;

    public SetValueCategoryAxisMajorTickProcess(ModableValue<double> majorTick)
    {
        _majorTick = majorTick;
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
            // Because the conversion happens here, setting a major tick also switches an automatic
            // axis to a value axis in the returned chart.
            if (axis is AutomaticCategoryAxisSettings automaticAxis)
                valueAxis = automaticAxis.ToValueCategoryAxisSettings();
            else
                throw new InvalidOperationException("Invalid axis type");
        }

        return valueAxis
            .WithMajorValue(_majorTick)
            .Pipe(plotDefinitionWithCategoryAxis.WithCategoryAxis)
            .Pipe(chartObject.Structure.WithPlotDefinition)
            .Pipe(chartObject.WithStructure);
    }
}
