/*
 * Immutable record grouping a logical value-axis key with the value axis, category axis, plot
 * space and arrange map.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed record PlotVectorArrangeData(
        ValueAxisKey LogicalValueAxisKey,
        IValueAxis ValueAxis,
        ICategoryAxis CategoryAxis,
        IPlotSpace Space,
        IPlotArrangeMap ArrangeMap)
    {
    }
}
