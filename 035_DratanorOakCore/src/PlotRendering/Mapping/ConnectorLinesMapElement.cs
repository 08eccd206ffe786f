/*
 * Draws a connector built from horizontal or vertical segments that meet at a guide coordinate
 * called placement. The shorter constructor derives those segments from the endpoints.
 * WithSegments lets a line breaker replace them and falls back to the derived set when it gets
 * none. Render emits one line artifact per segment, shifted by the offset. Collision uses one
 * rectangle per segment, while Bounds is a zero rectangle.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed record ConnectorLinesMapElement(
    Point Start,
    Point End,
    int ZOrder,
    Line Line,
    double Thickness,
    Color Color,
    double Placement,
    Orientation Orientation,
    FunctionalList<LineSegment> Segments) : IRenderableMapElement, ICollidablePlotElement, IBreakableLineMapElement
{
    public ConnectorLinesMapElement(
        Point start,
        Point end,
        int zOrder,
        Line line,
        double thickness,
        Color color,
        double placement,
        Orientation orientation)
        : this(start, end, zOrder, line, thickness, color, placement, orientation, CreateSegments(orientation, start, end, placement))
    {
    }

    public Rectangle BoundingBox => Bounds;

    public Rectangle Bounds => new(0, 0, 0, 0);

    /// <summary>
    /// Each segment gives its own collision rectangle, spanned by its two endpoints.
    /// </summary>
    public IEnumerable<Rectangle> Primitives => Segments.Select(o => new Rectangle(o.StartPoint, o.EndPoint));

    /// <summary>
    /// The argument is typed as the interface, so the record's value equality does not apply and
    /// this compares references.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => this == other;

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        foreach (var segment in Segments)
        {
            yield return new LineArtifact(
                segment.StartPoint + offset,
                segment.EndPoint + offset,
                ZOrder,
                Line,
                Thickness,
                Color);
        }
    }

    public IBreakableLineMapElement WithSegments(FunctionalList<LineSegment> segments)
    {
        // An empty list means nothing is left, so the segments are rebuilt from the endpoints
        // instead of leaving the connector invisible.
        if (segments.Length == 0)
        {
            return this with { Segments = CreateSegments(Orientation, Start, End, Placement) };
        }

        return this with { Segments = segments };
    }

    private static FunctionalList<LineSegment> CreateSegments(Orientation orientation, Point start, Point end, double placement)
    {
        // When both endpoints lie on one line along the orientation, a single segment is enough.
        // It is widened to include placement, so (2,5) to (8,5) with placement 10 gives (2,5) to
        // (10,5).
        if (orientation == Orientation.Horizontal)
        {
            if (start.Y.IsCloseTo(end.Y))
            {
                var segment = new LineSegment(
                    new Point(Math.Min(placement, Math.Min(start.X, end.X)), start.Y),
                    new Point(Math.Max(placement, Math.Max(start.X, end.X)), start.Y));
    
                return [segment];
            }
        }
        else
        {
            if (start.X.IsCloseTo(end.X))
            {
                var segment = new LineSegment(
                    new Point(start.X, Math.Min(placement, Math.Min(start.Y, end.Y))),
                    new Point(start.X, Math.Max(placement, Math.Max(start.Y, end.Y))));

                return [segment];
            }
        }

        // Otherwise each endpoint gets its own leg running to placement. For horizontal, start
        // (2,1), end (4,7) and placement 6 give (2,1)-(6,1) and (4,7)-(6,7).
        var first = orientation == Orientation.Horizontal ? CreateLineSegmentHorizontal(start, placement) : CreateLineSegmentVertical(start, placement);
        var last = orientation == Orientation.Horizontal ? CreateLineSegmentHorizontal(end, placement) : CreateLineSegmentVertical(end, placement);

        return [first, last];
    }

    /// <summary>
    /// Orders the endpoints so the segment always runs from the smaller coordinate to the larger
    /// one, whichever side of placement the point is on.
    /// </summary>
    private static LineSegment CreateLineSegmentHorizontal(Point point, double placement) =>
        point.X < placement
            ? new LineSegment(point, new Point(placement, point.Y))
            : new LineSegment(new Point(placement, point.Y), point);

    private static LineSegment CreateLineSegmentVertical(Point point, double placement) =>
        point.Y < placement
            ? new LineSegment(point, new Point(point.X, placement))
            : new LineSegment(new Point(point.X, placement), point);
}
