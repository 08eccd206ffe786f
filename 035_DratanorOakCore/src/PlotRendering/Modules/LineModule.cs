/*
 * Splits an axis-aligned line segment into the pieces that lie outside the rectangles it collides
 * with in the arrange map. Each colliding rectangle is inflated by a per-element margin, then the
 * rectangles are swept in the segment's direction while a running start coordinate tracks the far
 * edge of everything passed. Pieces are yielded lazily, so the map is queried only when the result
 * is enumerated.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class LineModule
{
    /// <summary>
    /// Treats the segment as horizontal: every yielded piece keeps the start point's Y, except that
    /// the last piece ends at the original end point.
    /// </summary>
    public static IEnumerable<LineSegment> LineSegmentSplitByCollisionsHorizontal(
        LineSegment segment, IPlotArrangeMap labelMap, Func<ICollidablePlotElement, bool>? filter = null)
    {
        var startPoint = segment.StartPoint;
        var endPoint = segment.EndPoint;
        var y = startPoint.Y;

        if (startPoint.X <= endPoint.X)
        {
            var list = labelMap
                .Collisions(startPoint, endPoint, filter)
                .Select(x => x.Primitive.Inflate(GetMargin(x.Element)))
                .OrderBy(x => x.Left)
                .ToImmutableArray();

            // Rectangles that begin before the segment already cover its start, so the first piece
            // begins after the furthest of their right edges.
            var start = list.Where(x => x.Left < startPoint.X).Select(x => x.Right)
                .DefaultIfEmpty(startPoint.X).Max();

            foreach (var rect in list)
            {
                // For example, a segment from 0 to 100 with inflated rectangles [10,20] and
                // [40,60] yields 0–10, 20–40 and 60–100. A rectangle whose left edge equals start
                // yields a zero-length piece.
                if (rect.Left >= start)
                {
                    yield return new(new(start, y), new(rect.Left, y));
                }

                // A rectangle nested inside an earlier one never moves start backwards, e.g. [10,50]
                // then [20,30] leaves start at 50.
                start = Math.Max(start, rect.Right);
            }

            // No tail is yielded when the last rectangle reaches past the end point.
            if (start.IsLessThanOrCloseTo(endPoint.X))
            {
                yield return new(new(start, y), endPoint);
            }
        }
        else
        {
            // For a right-to-left segment the same sweep is mirrored: rectangles are ordered by
            // right edge descending, and start moves leftward with Min.
            var list = labelMap
                .Collisions(startPoint, endPoint, filter)
                .Select(x => x.Primitive.Inflate(GetMargin(x.Element)))
                .OrderByDescending(x => x.Right)
                .ToImmutableArray();

            var start = list.Where(x => x.Right > startPoint.X).Select(x => x.Left)
                .DefaultIfEmpty(startPoint.X).Min();

            foreach (var rect in list)
            {
                if (rect.Right <= start)
                {
                    yield return new(new(start, y), new(rect.Right, y));
                }

                start = Math.Min(start, rect.Left);
            }

            if (start.IsGreaterThanOrCloseTo(endPoint.X))
            {
                yield return new(new(start, y), endPoint);
            }
        }
    }

    /// <summary>
    /// Works like the horizontal split, but pieces keep the start point's X and the sweep runs over
    /// Top and Bottom. It runs in increasing Y when the start is above the end, and in decreasing Y
    /// otherwise.
    /// </summary>
    public static IEnumerable<LineSegment> LineSegmentSplitByCollisionsVertical(
        LineSegment segment, IPlotArrangeMap labelMap, Func<ICollidablePlotElement, bool>? filter = null)
    {
        var startPoint = segment.StartPoint;
        var endPoint = segment.EndPoint;
        var x = startPoint.X;

        if (startPoint.Y <= endPoint.Y)
        {
            var list = labelMap
                .Collisions(startPoint, endPoint, filter)
                .Select(cce => cce.Primitive.Inflate(GetMargin(cce.Element)))
                .OrderBy(cce => cce.Top)
                .ToImmutableArray();

            var start = list.Where(x => x.Top < startPoint.Y).Select(x => x.Bottom)
                .DefaultIfEmpty(startPoint.Y).Max();

            foreach (var rect in list)
            {
                if (rect.Top >= start)
                {
                    yield return new(new(x, start), new(x, rect.Top));
                }

                start = Math.Max(start, rect.Bottom);
            }

            if (start.IsLessThanOrCloseTo(endPoint.Y))
            {
                yield return new(new(x, start), endPoint);
            }
        }
        else
        {
            var list = labelMap
                .Collisions(startPoint, endPoint, filter)
                .Select(cce => cce.Primitive.Inflate(GetMargin(cce.Element)))
                .OrderByDescending(cce => cce.Bottom)
                .ToImmutableArray();

            var start = list.Where(x => x.Bottom > startPoint.Y).Select(x => x.Top)
                .DefaultIfEmpty(startPoint.Y).Min();

            foreach (var rect in list)
            {
                if (rect.Bottom <= start)
                {
                    yield return new(new(x, start), new(x, rect.Bottom));
                }

                start = Math.Min(start, rect.Top);
            }

            if (start.IsGreaterThanOrCloseTo(endPoint.Y))
            {
                yield return new(new(x, start), endPoint);
            }
        }
    }

    /// <summary>
    /// This is the clearance added around each colliding rectangle before splitting. A
    /// LevelDifferenceTrackMapElement gets 2.5, and every other element gets 1.5.
    /// </summary>
    private static double GetMargin(ICollidablePlotElement element) =>
        element is LevelDifferenceTrackMapElement ? 2.5 : 1.5;
}
