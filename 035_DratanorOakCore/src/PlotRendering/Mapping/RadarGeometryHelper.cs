using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Shared geometry-building for the radar family: polygons through a vertex sequence and open
/// stroke figures, in element-local coordinates relative to a bounding box.
/// </summary>
internal static class RadarGeometryHelper
{
    /// <summary>
    /// Builds a <see cref="PathGeometry"/> holding one <see cref="Figure"/> traced through
    /// <paramref name="vertices"/> in order and back to the first vertex. <paramref
    /// name="isClosed"/> and <paramref name="isFilled"/> are passed to the figure.
    /// Coordinates are localized by subtracting <paramref name="bounds"/>' origin, so the
    /// geometry sits at the element origin.
    /// </summary>
    public static PathGeometry BuildClosedPolygon(
        ImmutableArray<Point> vertices,
        Rectangle bounds,
        bool isClosed = true,
        bool isFilled = true)
    {
        // Segments v0->v1->...->v(n-1)->v0.
        var segments = ImmutableArray.CreateBuilder<ISegment>(vertices.Length);
        // Leaving i outside the loop lets the closing step know where the walk stopped; with n
        // vertices it ends at n-1, so the closing edge runs from the last vertex back to the
        // first.
        var i = 0;
        // For one vertex the loop does nothing and only the closing step runs, giving a single
        // zero-length segment from v0 to v0; for none, neither runs and the figure has no
        // segments.
        for (; i < vertices.Length - 1; i++)
        {
            var fromLocal = ToLocal(vertices[i], bounds);
            var toLocal = ToLocal(vertices[i + 1], bounds);
            segments.Add(new LineSegment(fromLocal, toLocal));
        }
        // For n vertices the builder ends with exactly n segments, matching its capacity;
        // MoveToImmutable needs that exact count or it throws.
        if (i < vertices.Length)
        {
            var lastLocal = ToLocal(vertices[i], bounds);
            var firstLocal = ToLocal(vertices[0], bounds);
            segments.Add(new LineSegment(lastLocal, firstLocal));
        }

        // The closing edge is always added as a segment, so isClosed only sets the figure flag and
        // does not decide whether the outline returns to v0.
        var figure = new Figure(isClosed, isFilled, segments.MoveToImmutable());

        return new PathGeometry(FillRule.EvenOdd,
            ImmutableCollectionsMarshal.AsImmutableArray(new[] { figure }),
            bounds.Width,
            bounds.Height);
    }

    /// <summary>
    /// Builds a <see cref="PathGeometry"/> holding one open, unfilled <see cref="Figure"/> per
    /// entry in <paramref name="figures"/>; each figure is a polyline through its vertices.
    /// Coordinates are localized by subtracting <paramref name="bounds"/>' origin.
    /// </summary>
    public static PathGeometry BuildOpenFigures(
        ImmutableArray<ImmutableArray<Point>> figures,
        Rectangle bounds)
    {
        var built = ImmutableArray.CreateBuilder<Figure>(figures.Length);
        foreach (var figure in figures)
        {
            // A figure of zero or one point yields no segments; the clamp keeps the capacity from
            // going negative and keeps the count exactly equal to capacity for MoveToImmutable.
            var segCount = Math.Max(figure.Length - 1, 0);
            var segments = ImmutableArray.CreateBuilder<ISegment>(segCount);
            for (var j = 0; j < segCount; j++)
            {
                segments.Add(new LineSegment(
                    ToLocal(figure[j], bounds), ToLocal(figure[j + 1], bounds)));
            }
            // Empty figures are still added, so the output always has one figure per input entry
            // and the counts match the capacity set above.
            built.Add(new Figure(false, false, segments.MoveToImmutable()));
        }

        return new PathGeometry(FillRule.EvenOdd, built.MoveToImmutable(), bounds.Width, bounds.Height);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Point ToLocal(Point vertex, Rectangle bounds)
    {
        // A vertex at bounds (10, 20) with origin (10, 20) maps to (0, 0).
        return new Point(vertex.X - bounds.Left, vertex.Y - bounds.Top);
    }
}
