using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// The run/fill geometry of a radar or filled-radar-lines plot: splitting circular runs at empty
/// categories, reading the effective data value, and figuring which ring-axis lines show as
/// gridlines. Pure functions - the renderer calls these rather than reproducing them inline.
/// </summary>
public static class RadarGeometryModule
{
    private const double c_boundaryEpsilon = 1e-6;

    /// <summary>
    /// Splits a circular run of category indexes, where <c>0</c> is the 12 o'clock spoke, at any wraparound
    /// between an empty category and a non-empty category. When <paramref name="treatEmptyAsZero"/> is true,
    /// returns a single run covering all. Otherwise, returns multiple runs of consecutive occupied categories.
    /// </summary>
    public static ImmutableArray<RadarRun> SplitCircularRuns(ImmutableArray<RadarVertex> vertices, bool treatEmptyAsZero)
    {
        // Categories are assumed to be laid out in clockwise order with one vertex each, since
        // runs are built by walking the array's positions.
        var indexCount = vertices.Length;

        if (indexCount == 0)
        {
            return ImmutableArray<RadarRun>.Empty;
        }

        // A run covering every category closes on itself; runs split at empty categories stay open.
        if (treatEmptyAsZero || AllPresent(vertices))
        {
            // A lone category has nothing to join, so even a complete series of one is a marker
            // only.
            var kind = indexCount == 1 ? RadarRunKind.Lone : RadarRunKind.Closed;

            return [new RadarRun(GetCategoryIndexes(vertices), kind)];
        }

        // Never -1 here, because the branch above handles the case where every category has a
        // value.
        var firstEmptyIndex = FindFirstEmpty(vertices);

        var runs = ImmutableArray.CreateBuilder<RadarRun>();
        var currentRun = ImmutableArray.CreateBuilder<int>();

        // Walk clockwise starting at the first empty category so runs never wrap across a gap.
        for (var step = 1; step <= indexCount; step++)
        {
            // Starting one step past the first empty category means the walk ends on that empty
            // category, which flushes the run that wraps past index 0 instead of leaving it split
            // in two.
            var vertex = vertices[(firstEmptyIndex + step) % indexCount];

            if (vertex.Value.HasValue)
            {
                currentRun.Add(vertex.CategoryIndex);

                continue;
            }

            if (currentRun.Count > 0)
            {
                runs.Add(CreateRealRun(currentRun));

                currentRun.Clear();
            }
        }

        // No final flush is needed: the last vertex visited is always the empty category the walk
        // started from, and it closes any open run.
        return runs.ToImmutable();
    }

    /// <summary>
    /// Mirrors a value inside an axis's range when <paramref name="isInverted"/> is true.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double ApplyInversion(double value, bool isInverted, double axisMin, double axisMax)
    {
        // Reflects the value around the midpoint of the range. Example: with min 0 and max 10, a
        // value of 3 becomes 7, and min and max swap.
        return isInverted ? axisMax + axisMin - value : value;
    }

    /// <summary>
    /// The ring axis's line positions in the axis's own value coordinates, in draw order. Empty when
    /// the ticks are too fine for the resolution: the axis line alone still anchors the plot.
    /// </summary>
    /// <remarks>
    /// Normal order is ascending from the first step above the axis minimum; inverted is descending
    /// from the maximum, so index 0 is the axis maximum. The axis minimum itself is never included.
    /// </remarks>
    public static ImmutableArray<double> RingTickValues(IValueAxis axis, bool inverted)
    {
        var minimum = axis.MinValue;
        var maximum = axis.MaxValue;
        var step = axis.MajorTick;
        var range = maximum - minimum;

        // Zero, negative, NaN or infinite steps or ranges would make the tick count meaningless or
        // the loops unbounded.
        if (step <= 0 || double.IsFinite(step) is false || range <= 0 || double.IsFinite(range) is false)
        {
            return ImmutableArray<double>.Empty;
        }

        // Ticks closer than one unit of resolution apart would draw as a smear, so no gridlines
        // are produced at all.
        if (step * axis.Resolution < 1)
        {
            return ImmutableArray<double>.Empty;
        }

        // The 1e-9 slack absorbs floating-point error in range / step, so a range of 1.0 with step
        // 0.1 still counts 10 steps instead of 9.
        var count = (int)Math.Floor(range / step + 1e-9);

        var boundaryEpsilon = step * c_boundaryEpsilon;

        if (inverted)
        {
            // Capacity count + 1 covers every index from count down to 0, although the value at
            // the minimum is filtered out, so ToImmutable is used rather than MoveToImmutable.
            var descending = ImmutableArray.CreateBuilder<double>(count + 1);

            for (var index = 0; index <= count; index++)
            {
                var value = maximum - (index * step);

                // Drops the value at or within a hair of the minimum, so the inverted list also
                // never contains the axis minimum; the relative tolerance keeps rounding from
                // letting a near-minimum value through.
                if (value - minimum > boundaryEpsilon)
                {
                    descending.Add(value);
                }
            }

            return descending.ToImmutable();
        }
        else
        {
            var ascending = ImmutableArray.CreateBuilder<double>(count);

            for (var index = 1; index <= count; index++)
            {
                // Clamping keeps the last tick from overshooting the maximum through rounding when
                // the range is an exact multiple of the step.
                ascending.Add(Math.Min(minimum + (index * step), maximum));
            }

            return ascending.MoveToImmutable();
        }
    }

    /// <summary>
    /// The effective value of a vertex: a null value is 0 when the plot asks for it, otherwise it's
    /// an internal error - it should never have been included in a run.
    /// </summary>
    public static double ResolveEffectiveValue(double? value, bool treatEmptyAsZero)
    {
        if (value is double actual)
        {
            return actual;
        }

        // A null value only reaches here by mistake when gaps should split runs, so it fails
        // loudly rather than drawing a false zero.
        return treatEmptyAsZero
            ? 0
            : throw new InvalidOperationException("Radar vertex has no value and treatEmptyAsZero is false - it should never have been included in a run.");
    }

    private static bool AllPresent(ImmutableArray<RadarVertex> vertices)
    {
        foreach (var vertex in vertices)
        {
            if (vertex.Value is null)
            {
                return false;
            }
        }

        return true;
    }

    private static RadarRun CreateRealRun(ImmutableArray<int>.Builder categoryIndexes)
    {
        // A single occupied category in the middle of empty ones is a marker, not a line - there is no second point to join to.
        var kind = categoryIndexes.Count == 1 ? RadarRunKind.Lone : RadarRunKind.Partial;

        return new RadarRun(categoryIndexes.ToImmutable(), kind);
    }

    private static int FindFirstEmpty(ImmutableArray<RadarVertex> vertices)
    {
        for (var index = 0; index < vertices.Length; index++)
        {
            if (vertices[index].Value is null)
            {
                return index;
            }
        }

        return -1; // Caller guarantees a gap exists.
    }

    private static ImmutableArray<int> GetCategoryIndexes(ImmutableArray<RadarVertex> vertices)
    {
        var indexes = ImmutableArray.CreateBuilder<int>(vertices.Length);

        foreach (var vertex in vertices)
        {
            indexes.Add(vertex.CategoryIndex);
        }

        return indexes.MoveToImmutable();
    }

    /// <summary>
    /// Clips a closed polygon against a convex, counter-clockwise window polygon (a Sutherland-Hodgman
    /// pass). Degenerate inputs - fewer than three vertices on either side - pass through untouched.
    /// </summary>
    public static ImmutableArray<Point> ClipClosedPolygon(ImmutableArray<Point> subject, ImmutableArray<Point> clipWindow)
    {
        if (subject.Length < 3 || clipWindow.Length < 3)
        {
            return subject;
        }

        var polygon = subject;

        // Stops early once every vertex has been clipped away, because an empty polygon stays
        // empty against the remaining edges.
        for (var edgeIndex = 0; edgeIndex < clipWindow.Length && polygon.Length > 0; edgeIndex++)
        {
            polygon = ClipAgainstEdge(polygon, clipWindow[edgeIndex], clipWindow[(edgeIndex + 1) % clipWindow.Length]);
        }

        return polygon;
    }

    /// <summary>
    /// The inside-or-on portion of a segment within a convex, counter-clockwise window polygon, or
    /// <see langword="null"/> when the whole segment is outside. An endpoint exactly on the window's
    /// boundary counts as visible.
    /// </summary>
    public static (Point Start, Point End)? ClipSegment(Point start, Point end, ImmutableArray<Point> clipWindow)
    {
        if (clipWindow.Length < 3)
        {
            return (start, end);
        }

        var full = end - start;

        var enterT = 0.0;
        var exitT = 1.0;

        for (var edgeIndex = 0; edgeIndex < clipWindow.Length; edgeIndex++)
        {
            var edgeStart = clipWindow[edgeIndex];
            var edge = clipWindow[(edgeIndex + 1) % clipWindow.Length] - edgeStart;

            // Cross >= 0 is the inside; keep the inside-or-on range along the whole segment.
            var startCross = Vector.Cross(edge, start - edgeStart);
            var fullCross = Vector.Cross(edge, full);
            var endCross = startCross + fullCross;

            // The tolerance matches ClipAgainstEdge's IsInside, so both clips agree on which points
            // lie inside the window.
            if (startCross >= -c_boundaryEpsilon && endCross >= -c_boundaryEpsilon)
            {
                continue; // Both ends in: no constraint from this edge.
            }

            if (startCross < -c_boundaryEpsilon && endCross < -c_boundaryEpsilon)
            {
                return null; // Both ends out on the same side: the whole segment is out.
            }

            // fullCross is nonzero here: the two ends fell on opposite sides of the tolerance
            // band, so their crosses differ. Example: startCross -2 and fullCross 4 give crossT
            // 0.5.
            var crossT = ClampUnit(-startCross / fullCross);

            // A positive fullCross means the segment moves from outside to inside this edge, so
            // the crossing raises the entry parameter; otherwise it lowers the exit parameter.
            if (fullCross > 0)
            {
                enterT = Math.Max(enterT, crossT);
            }
            else
            {
                exitT = Math.Min(exitT, crossT);
            }
        }

        if (enterT > exitT)
        {
            return null; // No part lies inside.
        }

        // The original endpoints are reused when untrimmed, so exact equality with the
        // neighbouring segment's endpoint survives for the figure joining in ClipOpenPolyline.
        var visibleStart = enterT <= 0 ? start : start + (full * enterT);
        var visibleEnd = exitT >= 1 ? end : start + (full * exitT);

        return (visibleStart, visibleEnd);
    }

    /// <summary>
    /// The inside portions of a segment chain within the window, rejoined into the longest figures
    /// the segments allow - each figure a 2+ point sequence in source order. With
    /// <paramref name="isCyclic"/>, the <b>last</b> figure is joined with the <b>first</b> when the
    /// last ends where the first starts, so a closed chain stays one figure across its seam.
    /// </summary>
    public static ImmutableArray<ImmutableArray<Point>> ClipOpenPolyline(
        ImmutableArray<(Point Start, Point End)> segments,
        ImmutableArray<Point> clipWindow,
        bool isCyclic = false)
    {
        var figures = ImmutableArray.CreateBuilder<ImmutableArray<Point>>();
        var current = ImmutableArray.CreateBuilder<Point>();

        foreach (var (start, end) in segments)
        {
            var clipped = ClipSegment(start, end, clipWindow);

            if (clipped is null)
            {
                FlushFigure(figures, current);

                current.Clear();

                continue;
            }

            var (visibleStart, visibleEnd) = clipped.Value;

            // Consecutive segments stay in one figure only when the previous end equals this start
            // exactly; a trimmed end leaves a gap, so a new figure begins.
            if (current.Count > 0 && current[^1] != visibleStart)
            {
                FlushFigure(figures, current);

                current.Clear();
            }

            if (current.Count == 0)
            {
                current.Add(visibleStart);
            }

            current.Add(visibleEnd);
        }

        FlushFigure(figures, current);

        return isCyclic ? MergeCyclicSeam(figures.ToImmutable()) : figures.ToImmutable();
    }

    // --- Private ---

    /// <summary>
    /// Joins the wrap-around figure pair of a cyclic clip: when the last figure ends where the first
    /// begins, the two become one figure placed first.
    /// </summary>
    private static ImmutableArray<ImmutableArray<Point>> MergeCyclicSeam(ImmutableArray<ImmutableArray<Point>> figures)
    {
        if (figures.Length < 2)
        {
            return figures;
        }

        var first = figures[0];
        var last = figures[^1];

        if (first[0] != last[^1])
        {
            return figures; // Not sealed end to end: no seam to merge.
        }

        // The first figure's opening point duplicates the last figure's closing point, so it is
        // removed before joining. Example: last [A,B,C] and first [C,D] give [A,B,C,D].
        var merged = last.AddRange(first.RemoveAt(0));

        var builder = ImmutableArray.CreateBuilder<ImmutableArray<Point>>(figures.Length - 1);

        builder.Add(merged);

        // The first and last figures are both consumed by the merge, so only the ones in between
        // are copied, which fills the builder's capacity exactly for MoveToImmutable.
        for (var index = 1; index < figures.Length - 1; index++)
        {
            builder.Add(figures[index]);
        }

        return builder.MoveToImmutable();
    }

    private static void FlushFigure(
        ImmutableArray<ImmutableArray<Point>>.Builder figures,
        ImmutableArray<Point>.Builder current)
    {
        // A figure with fewer than two points cannot draw a line and is discarded.
        if (current.Count < 2)
        {
            return;
        }

        // A zero-length figure (every point the same) has no extent and is dropped here so no caller
        // has to know.
        var first = current[0];

        for (var index = 1; index < current.Count; index++)
        {
            if (current[index] != first)
            {
                figures.Add(current.ToImmutable());

                return;
            }
        }
    }

    private static ImmutableArray<Point> ClipAgainstEdge(ImmutableArray<Point> polygon, Point edgeStart, Point edgeEnd)
    {
        var output = ImmutableArray.CreateBuilder<Point>(polygon.Length);

        var edge = edgeEnd - edgeStart;

        for (var index = 0; index < polygon.Length; index++)
        {
            var current = polygon[index];
            // Index arithmetic wraps to the last vertex for index 0, treating the polygon as
            // closed.
            var previous = polygon[(index + polygon.Length - 1) % polygon.Length];

            var currentInside = IsInside(current, edgeStart, edge);
            var previousInside = IsInside(previous, edgeStart, edge);

            if (currentInside)
            {
                if (!previousInside)
                {
                    // Entering the inside: the crossing point is emitted before the current vertex
                    // so the output keeps its winding order.
                    output.Add(Intersect(previous, current, edgeStart, edge));
                }

                output.Add(current);
            }
            else if (previousInside)
            {
                // Leaving the inside: only the crossing point is kept, and the outside vertex is
                // dropped.
                output.Add(Intersect(previous, current, edgeStart, edge));
            }
        }

        return output.ToImmutable();
    }

    // A hair of positive tolerance, so a point within 1e-6 outside the window keeps its original
    // position rather than pulling onto the boundary.
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsInside(Point point, Point edgeStart, Vector edge)
    {
        return Vector.Cross(edge, point - edgeStart) >= -c_boundaryEpsilon;
    }

    private static Point Intersect(Point lineStart, Point lineEnd, Point edgeStart, Vector edge)
    {
        var direction = lineEnd - lineStart;

        var denominator = Vector.Cross(edge, direction);

        // A near-zero denominator would make t blow up, so the vertex itself is returned instead.
        if (denominator.IsCloseTo(0))
        {
            return lineEnd; // Near-parallel: nothing safer to do with this vertex.
        }

        // Clamping keeps the intersection on the segment even when the tolerance band classified
        // an end slightly outside.
        var t = ClampUnit(-Vector.Cross(edge, lineStart - edgeStart) / denominator);

        return lineStart + (direction * t);
    }

    // Clamps a segment parameter to the unit interval.
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static double ClampUnit(double t)
    {
        return double.Clamp(t, 0, 1);
    }
}
