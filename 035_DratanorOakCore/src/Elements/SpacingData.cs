/*
 * Holds spacing amounts for each side, with component-wise max, sum and tolerance checks, and
 * derives them from how far one rectangle extends past another.
 */
using Dratanor.Library.Geometry;
using System;

namespace Dratanor.Oak.Core.Elements;

public sealed record SpacingData(double Left, double Top, double Right, double Bottom)
{
    public static SpacingData Empty => new(0, 0, 0, 0);

    public SpacingData PartwiseMax(SpacingData other)
    {
        return new SpacingData(
            Math.Max(Left, other.Left), 
            Math.Max(Top, other.Top), 
            Math.Max(Right, other.Right), 
            Math.Max(Bottom, other.Bottom));
    }

    /// <summary>
    /// The comparison is strict, so a margin of 0 is never met, and all four sides must fall inside
    /// the margin.
    /// </summary>
    public bool WithinErrorMargin(double errorMargin)
    {
        return
            Math.Abs(Left) < errorMargin &&
            Math.Abs(Top) < errorMargin &&
            Math.Abs(Right) < errorMargin &&
            Math.Abs(Bottom) < errorMargin;
    }

    public SpacingData Sum(SpacingData measureData)
    {
        return new SpacingData(
            Left + measureData.Left,
            Top + measureData.Top,
            Right + measureData.Right,
            Bottom + measureData.Bottom
        );
    }

    /// <summary>
    /// Left and top are positive when final's coordinate is smaller than original's, right and
    /// bottom when it is larger. Example: original Left 10, Right 50 against final Left 5, Right 40
    /// gives l = 5 and r = -10, and ExtraOnly turns r into 0.
    /// </summary>
    public static SpacingData CalculateSpaceNeeded(
        Rectangle original, 
        Rectangle final, 
        ExtraSpaceMode mode)
    {
        var r = final.Right - original.Right;
        var l = original.Left - final.Left;
        var t = original.Top - final.Top;
        var b = final.Bottom - original.Bottom;

        if (mode is ExtraSpaceMode.ExtraOnly)
        {
            l = Math.Max(l, 0);
            t = Math.Max(t, 0);
            r = Math.Max(r, 0);
            b = Math.Max(b, 0);
        }
        
        return new SpacingData(l, t, r, b);
    }
}
