/*
 * Bundles the result of positioning an axis: category positions, tickmark positions and label
 * slots, each as an immutable array of nullable entries.
 */
using System.Collections.Immutable;
using Dratanor.Library.Serializable;
namespace Dratanor.Oak.Core.PlotRendering;


/// <summary>
/// A default instance holds default ImmutableArrays, and reading their Length or indexer throws.
/// </summary>
public struct AxisPositioningResult
{
    public AxisPositioningResult(
        ImmutableArray<CategoryPosition?> categoryPositions, 
        ImmutableArray<double?> tickmarkPositions,
        ImmutableArray<LabelSlot?> labelSlots)
    {
        CategoryPositions = categoryPositions;
        TickmarkPositions = tickmarkPositions;
        LabelSlots = labelSlots;
    }

    public ImmutableArray<CategoryPosition?>  CategoryPositions { get; }

    public ImmutableArray<LabelSlot?> LabelSlots { get; }

    public ImmutableArray<double?> TickmarkPositions { get; }
}
