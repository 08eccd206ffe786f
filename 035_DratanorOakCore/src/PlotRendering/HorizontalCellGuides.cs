/*
 * Horizontal bounds of a cell, made of left and right edges and a margin; the bounds are valid
 * only when the safe width is clearly greater than zero.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering;

public partial struct HorizontalCellGuides
{
    private readonly Thickness _margin;

    public HorizontalCellGuides(double left, double right, Thickness margin)
    {
        Left = left;
        Right = right;
        _margin = margin;
    }
    public bool IsValid => !WidthSafe.IsLessThanOrCloseTo(0);
    public double Left { get; }
    public double Right { get; }
    public double Width => Right - Left;
    public double WidthSafe => RightSafe - LeftSafe;
}
