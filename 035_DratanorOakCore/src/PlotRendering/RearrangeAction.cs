namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Library.Geometry;
using Chart;

/// <summary>
/// Describes a clickable rearrange-button interaction item.
/// </summary>
/// <param name="Segment">The <see cref="WaterfallSegmentKey"/> of the stacklet whose position this button rearranges.</param>
/// <param name="Position">Which endpoint of the stacklet the button applies to.</param>
/// <param name="Start">The start point of the line where the button is placed.</param>
/// <param name="End">The end point of the line where the button is placed.</param>
/// <param name="IsAvailable">When <c>true</c>, this action can currently be invoked by the user.</param>
public sealed record RearrangeAction(
    WaterfallSegmentKey Segment,
    RearrangePosition Position,
    Point Start,
    Point End,
    bool IsAvailable) : IStackletInteraction
{
    /// <summary>
    /// Calculates the hit target region around the line, extending half of <paramref name="height"/>
    /// on either side of it.
    /// </summary>
    public Rectangle CalculateHitTargetBounds(double height)
    {
        // Half the height goes on each side, so the line sits centred in the region; with height
        // 10 the region spans 5 above Start to 5 below End.
        var offset = new Vector(0, height / 2);
        // Subtracting moves the first corner upward, and adding moves the second corner downward,
        // because y grows downward.
        var first = Start - offset;
        var second = End + offset;
        return new Rectangle(first, second);
    }
}
