namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Library.Geometry;

/// <summary>
/// Describes a waterfall chart interaction item that allows the user to split a stacklet
/// into individually draggable segments by alt-dragging.
/// </summary>
/// <param name="ColumnStart">The x-anchor of the column, at the top of the stack.</param>
/// <param name="ColumnEnd">The x-anchor of the column, below the stack.</param>
/// <param name="IsAvailable">When <c>true</c>, this action can currently be invoked by the user.</param>
public sealed record SplitStackAction(Point ColumnStart, Point ColumnEnd, bool IsAvailable) : IStackletInteraction
{
    /// <summary>
    /// Calculates the hit target region, extending <paramref name="height"/> above <see cref="ColumnStart"/>
    /// down to <see cref="ColumnEnd"/>.
    /// </summary>
    public Rectangle CalculateHitTargetBounds(double height)
    {
        // Same shape as the force-to-base region: height is added above ColumnStart and the region
        // runs down to ColumnEnd.
        var top = ColumnStart + new Vector(0, -height);
        var bottom = ColumnEnd;
        return new Rectangle(top, bottom);
    }
}
