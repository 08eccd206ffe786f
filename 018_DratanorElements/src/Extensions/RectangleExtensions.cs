/*
 * Rectangle helpers for layout: inset or outset by a thickness, area, and clamping a point into
 * the rectangle's edges.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using System;

namespace Dratanor.Elements.Extensions;

public static class RectangleExtensions
{
    /// <summary>
    /// Margin is padding with the thickness negated, so the rectangle grows outward instead of
    /// shrinking.
    /// </summary>
    public static Rectangle AddMargin(this Rectangle rect, Thickness thickness) => rect.AddPadding(-thickness);

    /// <summary>
    /// Shifts Left and Top inward by the thickness and shrinks the size, clamping width and height
    /// at zero. For example, a 10×10 rectangle with padding 8 on every side becomes (8, 8, 0, 0).
    /// </summary>
    public static Rectangle AddPadding(this Rectangle rt, Thickness th) =>
        new(rt.Left + th.Left, rt.Top + th.Top, Math.Max(0, rt.Width - th.Left - th.Right), Math.Max(0, rt.Height - th.Top - th.Bottom));

    public static double Area(this Rectangle rectangle) => rectangle.Width * rectangle.Height;

    /// <summary>
    /// X and Y are clamped independently, to Left..Right and Top..Bottom.
    /// </summary>
    public static Point ClampPointToBounds(this Rectangle rectangle, Point point)
    {
        var finalX = MathUtility.Clamp(point.X, rectangle.Left, rectangle.Right);
        var finalY = MathUtility.Clamp(point.Y, rectangle.Top, rectangle.Bottom);
        return new(finalX, finalY);
    }
}
