using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;
using Line = Dratanor.Elements.Primitives.Line;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class ArrowModule
{
    public static double CalculateArrowHeadLength(double lineThickness)
    {
        double halfBase = CalculateHalfArrowBase(lineThickness);
        return CalculateTriangleHeight(halfBase, s_defaultArrowHeadAngle);
    }

    public static ArrowHeadData CalculateArrowHeadResult(Point tip, Vector arrowDirection, double triangleHeight,
        double halfBaseWidth)
    {
        // The base center lies one height behind the tip, and the two corners lie half the base
        // width either side of it.
        Point baseCenter = tip - (arrowDirection * triangleHeight);
        Point rightHandPoint = baseCenter + (arrowDirection.ClockwiseOrthogonal() * halfBaseWidth);
        Point leftHandPoint = baseCenter + (arrowDirection.CounterClockwiseOrthogonal() * halfBaseWidth);

        return ArrowHeadData.Create(tip, rightHandPoint, leftHandPoint);
    }

    /// <param name="start">Start point of the OpenLine</param>
    /// <param name="end">End point of the OpenLine</param>
    /// <param name="startCap">CapStyle types of the line start</param>
    /// <param name="endCap">CapStyle types of the line end</param>
    /// <returns>Null if start and end coincide; otherwise the shortened line and its arrow heads</returns>
    public static ArrowLineResult? CalculateArrowLineData(Point start, Point end, double lineThickness, CapStyle startCap, CapStyle endCap)
    {
        // A zero-length line has no direction to normalize, so no line or heads are produced.
        if (start.IsCloseTo(end))
        {
            return null;
        }

        var motherStart = start;
        var motherEnd = end;

        // Get Vector
        Vector arrowDirection = (end - start).Normalized();

        // Scale the arrow head to line thickness
        double halfBase = CalculateHalfArrowBase(lineThickness);
        double triangleHeight = CalculateTriangleHeight(halfBase, s_defaultArrowHeadAngle);

        ArrowHeadData? startHead = null;
        if (startCap is not CapStyle.None)
        {
            // The line is pulled back by 70% of the head length, so it reaches into the head and
            // no gap shows between the line end and the triangle base.
            motherStart += (arrowDirection * triangleHeight) * 0.7;
            // With this cap the tip moves outward by half the thickness, matching where a square
            // cap would end.
            if (startCap is CapStyle.ArrowLinesUpWithSquareCap)
            {
                start -= arrowDirection * lineThickness / 2;
            }

            // The start head points back along the line, hence the negated direction.
            startHead = CalculateArrowHeadResult(start, -arrowDirection, triangleHeight, halfBase);
        }

        ArrowHeadData? endHead = null;
        if (endCap is not CapStyle.None)
        {
            motherEnd -= (arrowDirection * triangleHeight) * 0.7;
            if (endCap is CapStyle.ArrowLinesUpWithSquareCap)
            {
                end += arrowDirection * lineThickness / 2;
            }

            endHead = CalculateArrowHeadResult(end, arrowDirection, triangleHeight, halfBase);
        }

        ArrowLineResult result = new(motherStart, motherEnd, startHead, endHead);
        return result;
    }

    public static double CalculateHalfArrowBase(double lineThickness)
    {
        // Half the base grows with thickness but never drops below 3, e.g. thickness 1 gives
        // max(2.5, 3) = 3 and thickness 2 gives 4.5.
        return Math.Max(0.5 + (lineThickness * 2), 3);
    }

    /// <summary>
    /// Calculates the height of an isosceles triangle given its base and base angles
    /// <p>The triangle is considered isosceles since its used as a step up arrow head</p>
    /// </summary>
    /// <param name="halfBase">Half the width of the triangle (not the mid-line width, the actual width)</param>
    /// <param name="angle">The value angle of the isosceles triangle</param>
    /// <returns>Height of isosceles triangle</returns>
    public static double CalculateTriangleHeight(double halfBase, double angle)
    {
        // With the default angle atan(7/12), the height is halfBase * 12 / 7, e.g. halfBase 3
        // gives about 5.14.
        double height = halfBase / Math.Tan(angle);
        // A non-finite result, such as from a zero angle, becomes 0 so no head length is added.
        return height.IsFinite() ? height : 0;
    }

    public static Rectangle CreateArrowBoundingBox(double lineThickness, Point end)
    {
        double arrowLength = CalculateArrowHeadLength(lineThickness);
        return Rectangle.CenteredOn(end, new Size(arrowLength, arrowLength));
    }

    public static IRenderArtifact RenderArrowHead(ArrowHeadData result, Color color, int zOrder)
    {
        ImmutableArray<ISegment> segments =
        [
            new LineSegment(result.Tip, result.RightHandPoint), new LineSegment(result.RightHandPoint, result.LeftHandPoint),
            new LineSegment(result.LeftHandPoint, result.Tip)
        ];
        ImmutableArray<Figure> figures = [new Figure(true, true, segments)];
        // The path is sized to the head's bounding box and drawn from its top-left corner.
        PathGeometry triangle = new(FillRule.EvenOdd, figures, result.BoundingBox.Width, result.BoundingBox.Height);

        // The triangle is filled only; its pen is transparent with zero width.
        return PathArtifact.Create(result.TopLeft, zOrder, new SolidColorBrush(color),
            Dratanor.Elements.Primitives.Pen.Create(Colors.Transparent, 0), triangle);
    }

    public static IEnumerable<IRenderArtifact> RenderLineWithArrowHeads(Point start, Point end, Line lineStyle,
        double lineThickness, CapStyle startCap, CapStyle endCap, int zOrder, Color color)
    {
        ArrowLineResult? data = CalculateArrowLineData(start, end, lineThickness, startCap, endCap);

        if (data is null)
        {
            yield break;
        }

        var finalLine = new LineArtifact(data.Start, data.End, zOrder, lineStyle, lineThickness, color);
        yield return finalLine;

        // Heads are skipped when the thickness is not positive, even though the line itself is
        // still yielded.
        if (data?.StartHead is not null && lineThickness > 0)
        {
            yield return RenderArrowHead(data.StartHead, color, zOrder);
        }

        if (data?.EndHead is null || !(lineThickness > 0))
        {
            yield break;
        }

        yield return RenderArrowHead(data.EndHead, color, zOrder);
    }

    /// <summary>
    /// This is the base angle of the head, whose tangent is 7/12.
    /// </summary>
    private static readonly double s_defaultArrowHeadAngle = Math.Atan2(7, 12);
}
