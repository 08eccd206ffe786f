/*
 * Splits an axis-aligned line segment into the pieces left after cutting out each collision the
 * arrange map reports along it. Each obstacle rectangle is widened by a margin, sorted in the
 * direction of travel and swept with a cursor that emits the gap before each obstacle and then
 * jumps past it. Mirrored branches handle both directions, and the vertical method repeats the
 * horizontal logic on y.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class LineSegmentModule
{
    /// <summary>
    /// As an iterator it does nothing, not even the map query, until enumerated, and every
    /// enumeration queries the map again; each piece takes its y from the start point.
    /// </summary>
    public static IEnumerable<LineSegment> LineSegmentSplitByCollisionsHorizontal(
        this LineSegment segment,
        IPlotArrangeMap labelMap,
        Func<ICollidablePlotElement, bool>? filter = null)
    {
        var startPoint = segment.StartPoint;
        var endPoint = segment.EndPoint;
        var y = startPoint.Y;

        if (startPoint.X <= endPoint.X)
        {
            // Example: from x=0 to 100 with widened hits [20,30], [25,40], [60,70] it yields 0–20,
            // 40–60 and 70–100; the second hit begins inside the first and only moves the cursor
            // to 40.
            var hits = labelMap.Collisions(startPoint, endPoint, filter)
                .Select(x => x.Primitive.Inflate(GetMargin(x.Element)))
                .OrderBy(x => x.Left)
                .ToImmutableArray();

            // Obstacles that begin before the start set the cursor to their largest right edge;
            // with none it begins at the start point.
            var canvasStartX = hits.Where(x => x.Left < startPoint.X).Select(x => x.Right).DefaultIfEmpty(startPoint.X).Max();

            foreach (var hit in hits)
            {
                // An obstacle beginning behind the cursor lies under an earlier one and emits
                // nothing; a left edge equal to the cursor emits a zero-length piece.
                if (hit.Left >= canvasStartX)
                {
                    var left = new Point(canvasStartX, y);
                    var right = new Point(hit.Left, y);

                    yield return new LineSegment(left, right);
                }

                // The cursor moves to the far edge of the obstacle just passed, but never moves back.
                canvasStartX = Math.Max(canvasStartX, hit.Right);
            }

            // The tail is emitted only if the cursor has not passed the end, within floating-point
            // tolerance.
            if (canvasStartX.IsLessThanOrCloseTo(endPoint.X))
                yield return new LineSegment(new Point(canvasStartX, y), endPoint);
        }
        else
        {
            // Right-to-left travel mirrors the branch above: obstacles are visited by descending
            // right edge, gaps end at a right edge and the cursor moves to the left edge.
            var hits = labelMap.Collisions(startPoint, endPoint, filter)
                .Select(x => x.Primitive.Inflate(GetMargin(x.Element)))
                .OrderByDescending(x => x.Right)
                .ToImmutableArray();

            var canvasStartX = hits.Where(x => x.Right > startPoint.X).Select(x => x.Left).DefaultIfEmpty(startPoint.X).Min();

            foreach (var hit in hits)
            {
                if (hit.Right <= canvasStartX)
                {
                    var left = new Point(canvasStartX, y);
                    var right = new Point(hit.Right, y);

                    yield return new LineSegment(left, right);
                }

                canvasStartX = Math.Min(canvasStartX, hit.Left);
            }

            if (canvasStartX.IsGreaterThanOrCloseTo(endPoint.X))
                yield return new LineSegment(new Point(canvasStartX, y), endPoint);
        }
    }

    /// <summary>
    /// Same sweep as the horizontal split, using top and bottom edges instead of left and right;
    /// every piece keeps the start point's x.
    /// </summary>
    public static IEnumerable<LineSegment> LineSegmentSplitByCollisionsVertical(
        this LineSegment segment,
        IPlotArrangeMap labelMap,
        Func<ICollidablePlotElement, bool>? filter = null)
    {
        var startPoint = segment.StartPoint;
        var endPoint = segment.EndPoint;
        var x = startPoint.X;

        if (startPoint.Y <= endPoint.Y)
        {
            var hits = labelMap.Collisions(startPoint, endPoint, filter)
                .Select(cce => cce.Primitive.Inflate(GetMargin(cce.Element)))
                .OrderBy(cce => cce.Top)
                .ToImmutableArray();

            var canvasStartY = hits.Where(x => x.Top < startPoint.Y).Select(x => x.Bottom).DefaultIfEmpty(startPoint.Y).Max();

            foreach (var hit in hits)
            {
                if (hit.Top >= canvasStartY)
                {
                    var top = new Point(x, canvasStartY);
                    var bottom = new Point(x, hit.Top);

                    yield return new LineSegment(top, bottom);
                }

                canvasStartY = Math.Max(canvasStartY, hit.Bottom);
            }

            if (canvasStartY.IsLessThanOrCloseTo(endPoint.Y))
                yield return new LineSegment(new Point(x, canvasStartY), endPoint);
        }
        else
        {
            var hits = labelMap.Collisions(startPoint, endPoint, filter)
                .Select(cce => cce.Primitive.Inflate(GetMargin(cce.Element)))
                .OrderByDescending(cce => cce.Bottom)
                .ToImmutableArray();

            // When travelling toward smaller y, the cursor begins at the smallest top among
            // obstacles whose bottom lies past the start.
            var canvasStartY = hits.Where(x => x.Bottom > startPoint.Y).Select(x => x.Top).DefaultIfEmpty(startPoint.Y).Min();

            foreach (var hit in hits)
            {
                if (hit.Bottom <= canvasStartY)
                {
                    var top = new Point(x, canvasStartY);
                    var bottom = new Point(x, hit.Bottom);

                    yield return new LineSegment(top, bottom);
                }

                canvasStartY = Math.Min(canvasStartY, hit.Top);
            }

            if (canvasStartY.IsGreaterThanOrCloseTo(endPoint.Y))
                yield return new LineSegment(new Point(x, canvasStartY), endPoint);
        }
    }

    /// <summary>
    /// Margin added on every side of an obstacle before splitting: 2.5 for
    /// LevelDifferenceTrackMapElement, 1.5 for any other element.
    /// </summary>
    private static double GetMargin(ICollidablePlotElement element) => element switch
    {
        LevelDifferenceTrackMapElement => 2.5,
        _ => 1.5,
    };
}
