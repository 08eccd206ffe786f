namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Library.Geometry;
using Chart;

/// <summary>
/// Describes a clickable interaction item that toggles the force-to-base setting for an open-ended stacklet.
/// </summary>
/// <param name="AnchorKey">The <see cref="WaterfallSegmentKey"/> of the stacklet.
/// Serves as the unique identity of this interaction item.</param>
/// <param name="ColumnStart">The upper anchor point of the graph-column area, above which the hit target region extends.</param>
/// <param name="ColumnEnd">The lower anchor point of the graph-column area, below which the hit target region extends (aligned to the stacklet's lowest y-point).</param>
/// <param name="ForceToBaseState">When <c>true</c>, force-to-base is currently on for this stacklet.</param>
/// <param name="IsAvailable">When <c>true</c>, this action can currently be invoked by the user.</param>
public sealed record SetForceToBaseAction(
    WaterfallSegmentKey AnchorKey,
    Point ColumnStart,
    Point ColumnEnd,
    bool ForceToBaseState,
    bool IsAvailable) : IStackletInteraction
{
    /// <summary>
    /// Calculates the hit target region, extending <paramref name="height"/> above <see cref="ColumnStart"/>
    /// down to <see cref="ColumnEnd"/>.
    /// </summary>
    public Rectangle CalculateHitTargetBounds(double height)
    {
        // Screen y grows downward, so a negative offset moves the top edge above ColumnStart; with
        // height 20 and ColumnStart at y 100, the region starts at y 80 and runs down to
        // ColumnEnd.
        var top = ColumnStart + new Vector(0, -height);
        // The bottom edge takes ColumnEnd as given, so the region covers the whole column span
        // between the two anchors.
        var bottom = ColumnEnd;
        return new Rectangle(top, bottom);
    }
}
