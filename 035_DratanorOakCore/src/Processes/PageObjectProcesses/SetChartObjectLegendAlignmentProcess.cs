/*
 * Sets the horizontal alignment of a chart legend object to the value given at construction. It
 * returns the object built by WithHorizontalAlignment and leaves the input's other settings to
 * that method.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetChartObjectLegendAlignmentProcess : IProcess<ChartLegendObject, ChartLegendObject>
{
    private readonly HorizontalAlignment _legendHorizontalAlignment;

    public SetChartObjectLegendAlignmentProcess(HorizontalAlignment legendHorizontalAlignment)
    {
        _legendHorizontalAlignment = legendHorizontalAlignment;
    }

    public ChartLegendObject Resolve(ChartLegendObject input)
    {
        return input.WithHorizontalAlignment(_legendHorizontalAlignment);
    }
}
