/*
 * Places the two root markers and optional label of a Cagr auxiliary on a plot map, and works out
 * how far a Cagr line must shift to clear points or series elements. ArrangeRoots builds root and
 * label boxes from the line's end points and asks CollisionModule for one offset, along the
 * counterclockwise orthogonal of the chart direction, that moves them all clear. It then adds the
 * label and both roots to the returned map. The pushup methods interpolate the line at each point
 * or element and fold the clearances with Min for horizontal lines and Max for vertical ones.
 */
#pragma warning disable CA1876

using System.Runtime.InteropServices;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class CagrArrangeModule
{
    /// <summary>
    /// Gap that the pushup methods keep between the Cagr line and each point or element.
    /// </summary>
    private const double c_cagrMargin = 20;
    /// <summary>
    /// Length of each root marker along the chart direction and its clockwise orthogonal.
    /// </summary>
    private const double c_rootSize = 8;

    public static (Point OffsetStart, Point OffsetEnd, IPlotArrangeMap UpdatedMap) ArrangeRoots(
        IPlotAuxiliary auxiliary,
        IPlotArrangeMap map,
        Point start,
        Point end,
        Point startTop,
        Point endTop,
        Vector chartDirection)
    {
        var vector = end - start;
        var center = start + (vector / 2.0);

        // Gives +1 when the segment runs along chartDirection and -1 otherwise, so the two roots
        // below point away from each other along the chart direction.
        var concaveness = Vector.Dot(vector, chartDirection) > 0 ? 1 : -1;

        // Initial Label bounds
        LabelMapElement? labelElement = GetAuxiliaryLabel(auxiliary)?.Pipe(chartLabel =>
        {
            var rect = Rectangle.CenteredOn(center, chartLabel.Size);
            return LabelMapElement.Create(chartLabel, rect);
        });

        // Initial Root bounds       
        Point[] startPoints = [start, start + concaveness * chartDirection * c_rootSize, start + (chartDirection.ClockwiseOrthogonal() * c_rootSize)];
        Rectangle bounds1 = Rectangle.From(startPoints);

        Point[] endPoints = [end, end + (-concaveness * chartDirection * c_rootSize), end + (chartDirection.ClockwiseOrthogonal() * c_rootSize)];
        Rectangle bounds2 = Rectangle.From(endPoints);

        // Initial NeighborhoodRectangles
        var initialSize = chartDirection == Vector.Right ? new Size(0, c_rootSize) : new Size(4, 0);
        IEnumerable<Rectangle> neighborhoodRectangles = Enumerable.Empty<Rectangle>()
            .Append(bounds1).Append(bounds2)
            .Select(x => x.Inflate(initialSize));

        if (labelElement is not null)
        {
            // The label is covered by two shrunken rectangles rather than its full box, so its
            // corners do not cause collisions.
            neighborhoodRectangles = neighborhoodRectangles.Concat(ApproximateEllipseAsRectangles(labelElement.BoundingBox).Select(x => x.Inflate(2)));
        }

        // Resolve collisions
        var collisionOffset = CollisionModule.OffsetToAvoidCollisions(map,
            chartDirection.CounterClockwiseOrthogonal(), OffsetFilter, [.. neighborhoodRectangles]);

        // One offset moves the label and both end points together, so they stay aligned with each
        // other.
        labelElement = labelElement?.Offset(collisionOffset);
        start += collisionOffset;
        end += collisionOffset;
        if (labelElement is not null)
        {
            map = map.Add(labelElement);
        }

        // Final bounds
        Point[] points = [start, startTop, end, endTop];
        ReadOnlySpan<Point> pointsSpan = points;
        // pointsSpan[..2] is start and startTop and pointsSpan[2..] is end and endTop; each root
        // box is the earlier box grown to cover its shifted end point and its top point.
        Rectangle bounds1b = bounds1.SurroundPoints(pointsSpan[..2]);
        Rectangle bounds2b = bounds2.SurroundPoints(pointsSpan[2..]);

        // Map entries
        AuxiliaryRootMapElement root1 = new AuxiliaryRootMapElement(bounds1b, auxiliary);
        AuxiliaryRootMapElement root2 = new AuxiliaryRootMapElement(bounds2b, auxiliary);
        map = map.Add(root1).Add(root2);

        // Runs after the roots are added, so the root bounds use the unspread points and only the
        // returned points are pushed apart by 30 units along the chart direction.
        if(start.IsCloseTo(end))
        {
            start += new Vector(-30, -30) * chartDirection;
            end += new Vector(30, 30) * chartDirection;
        }

        return (start, end, map);
    }

    public static double HorizontalCalculatePushupPoint(IEnumerable<Point> points, Point leftPoint, Point rightPoint)
    {
        var cagrHeight = rightPoint.Y - leftPoint.Y;
        var cagrWidth = rightPoint.X - leftPoint.X;
        // A flat or zero-width line needs no interpolation. The clearance is the smallest Y minus
        // the margin minus leftPoint.Y. With no points this gives -20 - leftPoint.Y, not 0.
        if (cagrHeight.IsCloseTo(0) || cagrWidth.IsCloseTo(0))
        {
            return points.Select(x => x.Y)
                .DefaultIfEmpty(0)
                .Min() - c_cagrMargin - leftPoint.Y;
        }

        var slopeSign = cagrHeight <= 0 ? 1 : -1;
        // Returns the smallest clearance, or 0 when there are no points. Example: left (0,100),
        // right (100,50), point (50,90) gives a line Y of 75 and a clearance of 90 - 20 - 75 = -5.
        return points.Select(x => HorizontalCalculateClosestApproachPoint(x, leftPoint, rightPoint, cagrWidth, slopeSign))
            .DefaultIfEmpty(0)
            .Min();
    }

    public static double HorizontalCalculatePushupSegment(IEnumerable<ISeriesMapElement> cagrElements, Point fromPoint, Point toPoint)
    {
        // The end points are ordered by X so interpolation runs left to right whatever order the
        // caller passes.
        var leftPoint = fromPoint.X <= toPoint.X ? fromPoint : toPoint;
        var rightPoint =  fromPoint.X > toPoint.X ? fromPoint : toPoint;

        var cagrWidth = rightPoint.X - leftPoint.X;
        var cagrHeight = rightPoint.Y - leftPoint.Y;
        if (cagrHeight.IsCloseTo(0) || cagrWidth.IsCloseTo(0))
        {
            // The flat case uses element tops and subtracts fromPoint.Y, which differs from
            // leftPoint only when the points are swapped.
            return cagrElements.Select(x => x.BoundingBox.Top)
                .DefaultIfEmpty(0)
                .Min() - c_cagrMargin - fromPoint.Y;
        }

        // slopeSign is +1 when cagrHeight <= 0, so each element is sampled at its left edge, and
        // -1 otherwise, so it is sampled at its right edge.
        var slopeSign = cagrHeight <= 0 ? 1 : -1;
        return cagrElements.Select(x => HorizontalCalculateClosestApproachSegment(x, leftPoint, rightPoint, cagrWidth, slopeSign))
            .DefaultIfEmpty(0)
            .Min();
    }

    public static double VerticalCalculatePushupPoint(IEnumerable<Point> points, Point topPoint, Point bottomPoint)
    {
        var cagrHeight = bottomPoint.Y - topPoint.Y;
        var cagrWidth = bottomPoint.X - topPoint.X;
        if (cagrWidth.IsCloseTo(0) || cagrHeight.IsCloseTo(0))
        {
            // Vertical counterpart of the flat case: the largest X plus the margin minus
            // topPoint.X.
            return points.Select(x => x.X)
                .DefaultIfEmpty(0)
                .Max() + c_cagrMargin - topPoint.X;
        }

        var slopeSign = cagrWidth <= 0 ? 1 : -1;
        return points.Select(x => VerticalCalculateClosestApproachPoint(x, topPoint, bottomPoint, cagrHeight, slopeSign))
            .DefaultIfEmpty(0)
            .Max();
    }

    public static double VerticalCalculatePushup(IEnumerable<ISeriesMapElement> cagrElements, Point fromPoint, Point toPoint)
    {
        var topPoint = fromPoint.Y <= toPoint.Y ? fromPoint : toPoint;
        var bottomPoint = fromPoint.Y > toPoint.Y ? fromPoint : toPoint;

        var cagrHeight = bottomPoint.Y - topPoint.Y;
        var cagrWidth = bottomPoint.X - topPoint.X;
        if (cagrWidth.IsCloseTo(0) || cagrHeight.IsCloseTo(0))
        {
            return cagrElements.Select(x => x.BoundingBox.Right)
                .DefaultIfEmpty(0)
                .Max() + c_cagrMargin - fromPoint.X;
        }

        // Unlike VerticalCalculatePushupPoint, a width <= 0 gives -1 here, which samples each
        // element at its bottom edge; a positive width samples its top edge.
        var slopeSign = cagrWidth <= 0 ? -1 : 1;
        return cagrElements.Select(x => VerticalCalculateClosestApproach(x, topPoint, bottomPoint, cagrHeight, slopeSign))
            .DefaultIfEmpty(0)
            .Max();
    }

    private static Rectangle[] ApproximateEllipseAsRectangles(Rectangle bounds)
    {
        // For a 100 × 40 label this gives xMargin 16.5 and yMargin 6.6. One rectangle is narrowed
        // and the other flattened, and together they form a cross that leaves the ellipse's
        // corners free.
        var scale = 0.165f;
        var xMargin = bounds.Width * scale;
        var yMargin = bounds.Height * scale;

        var first = bounds.Inflate(new Size(-xMargin, 0));
        var second = bounds.Inflate(new Size(0, -yMargin));
        return [first, second];
    }

    /// <summary>
    /// Only stacked and clustered Cagr auxiliaries carry a label; for any other auxiliary
    /// ArrangeRoots places roots only.
    /// </summary>
    private static ChartLabel? GetAuxiliaryLabel(IPlotAuxiliary auxiliary) => auxiliary switch
    {
        StackedCagrAuxiliary stacked => stacked.Label,
        ClusteredCagrAuxiliary clustered => clustered.Label,
        _ => null,
    };

    private static double HorizontalCalculateClosestApproachPoint(Point point,
        Point leftPoint, Point rightPoint, double width, int slopeSign)
    {
        // The point's X is clamped to the segment, so points beyond either end are measured
        // against that end's Y.
        var relativeXPos = MathUtility.Clamp((point.X - leftPoint.X) / width, 0, 1);
        var cagrYPos = MathUtility.Lerp(leftPoint.Y, rightPoint.Y, relativeXPos);
        return point.Y - c_cagrMargin - cagrYPos;
    }

    private static double HorizontalCalculateClosestApproachSegment(ISeriesMapElement element, Point leftPoint, Point rightPoint, double cagrWidth, int slopeSign)
    {
        // The sample X is the left or right edge of the element, chosen by slopeSign, and the
        // clearance is measured from its top.
        var relativeXPos = MathUtility.Clamp((element.BoundingBox.CenterX - ((slopeSign * element.BoundingBox.Width) / 2.0) - leftPoint.X) / cagrWidth, 0, 1);
        var cagrYPos = MathUtility.Lerp(leftPoint.Y, rightPoint.Y, relativeXPos);
        return element.BoundingBox.Top - c_cagrMargin - cagrYPos;
    }

    /// <summary>
    /// Returns false for lines, axes, tickmarks, gridlines, area and line plots and axis labels, so
    /// only the remaining elements are passed to CollisionModule through this filter.
    /// </summary>
    private static bool OffsetFilter(ICollidablePlotElement element)
        => element is not ClippingLineMapElement
            and not CagrLineMapElement
            and not StackedValueJumpLineMapElement
            and not ClusteredValueJumpLineMapElement
            and not TickmarkMapElement
            and not OrigoLineMapElement
            and not AxisBreakMapElement
            and not LinePlotMapElement
            and not GridlineMapElement
            and not AreaPlotMapElement
            and not IAxisMapElement
            and not IAxisLineMapElement
            && !(element is LabelMapElement label && label.IsAxisLabel());

    private static double VerticalCalculateClosestApproachPoint(Point point,
        Point topPoint, Point bottomPoint, double height, int slopeSign)
    {
        var relativeYPos = MathUtility.Clamp((point.Y - topPoint.Y) / height, 0, 1);
        var cagrXPos = MathUtility.Lerp(topPoint.X, bottomPoint.X, relativeYPos);
        // Mirrors the horizontal point case with X in place of Y, and the margin is added
        // here, as in the segment and flat-line cases. The result is still the smallest
        // clearance over the points, returned through Max.
        return point.X + c_cagrMargin - cagrXPos;
    }

    private static double VerticalCalculateClosestApproach(ISeriesMapElement element, Point topPoint, Point bottomPoint, double cagrHeight, int slopeSign)
    {
        // Samples the top or bottom edge of the element, chosen by slopeSign, clamped to the
        // segment. The clearance is its right edge plus the margin minus the line's X there.
        var relativeYPos = MathUtility.Clamp((element.BoundingBox.CenterY - ((slopeSign * element.BoundingBox.Height) / 2.0) - topPoint.Y) / cagrHeight, 0, 1);
        var cagrXPos = MathUtility.Lerp(topPoint.X, bottomPoint.X, relativeYPos);
        return element.BoundingBox.Right + c_cagrMargin - cagrXPos;
    }
}
