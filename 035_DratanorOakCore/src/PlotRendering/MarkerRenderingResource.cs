/*
 * Turns chart point styles into marker drawing output, either as deferred map elements or as
 * render artifacts. ArrangeMarkers and the first RenderVisibleMarkers overload keep only unclipped
 * points that have a marker kind, and wrap each one as a LineMarkerMapElement for an arrange map.
 * The other overloads read a point's style and dispatch on MarkerKind to one shape builder. Every
 * shape builder starts from GetMarkerBounds, so each marker is sized by MarkerWidth and
 * MarkerHeight around the point's Location. Each builder yields at most one artifact, and only
 * when its result is enumerated.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public static class MarkerRenderingResource
{
    /// <summary>
    /// Flattens every series' values and drops any whose PositionClipping is not None before
    /// RenderVisibleMarkers applies its own ValueClipping and MarkerKind filters, so a point must
    /// pass both clipping checks to get a marker.
    /// </summary>
    public static IPlotArrangeMap ArrangeMarkers(ValuePointContainer<LinePoint> valuePoints, IPlotArrangeMap arrangeMap)
    {
        var markerMapElements = RenderVisibleMarkers(valuePoints.Series.SelectMany(x => x.Values).Where(x => x.PositionClipping == ClippingLocation.None));
        return arrangeMap.AddRange(markerMapElements);
    }

    /// <summary>
    /// Every shape builder takes its box from here, delegating to Rectangle.CenteredOn with the
    /// marker's width and height.
    /// </summary>
    public static Rectangle GetMarkerBounds(uint width, uint height, Point location)
    {
        return Rectangle.CenteredOn(location, width, height);
    }

    public static Color RingInteriorColor => Colors.White;

    /// <summary>
    /// The ring stroke is a quarter of the smaller side and is never below 1: a 10×8 marker gives 8
    /// / 4 = 2, while a 2×6 marker gives 0.5, which is raised to 1.
    /// </summary>
    public static double RingStrokeThickness(uint width, uint height) => Math.Max(1, Math.Min(width, height) / 4.0);

    public static IEnumerable<IRenderArtifact> RenderMarker(AreaPoint linePoint, ISyntaxNodeProducer producer)
    {
        var zOrder = linePoint.Style.ZOrder;
        var color = linePoint.Style.MarkerFill;
        var width = linePoint.Style.MarkerWidth;
        var height = linePoint.Style.MarkerHeight;
        var location = linePoint.Location;

        return RenderMarker(linePoint.Style.MarkerKind, zOrder, color, width, height, location);
    }

    /// <summary>
    /// The switch runs as soon as this method is called, so an unrecognized kind throws here, while
    /// the shape builders are iterators whose bodies run only when the result is enumerated. None
    /// yields an empty sequence rather than an error.
    /// </summary>
    public static IEnumerable<IRenderArtifact> RenderMarker(MarkerKind markerKind, int zOrder, Color color, uint width, uint height, Point location) =>
        markerKind switch
        {
            MarkerKind.None => Enumerable.Empty<IRenderArtifact>(),
            MarkerKind.Circle => RenderCircularMarker(zOrder, color, width, height, location),
            MarkerKind.Square => RenderSquareMarker(zOrder, color, width, height, location),
            MarkerKind.Triangle => RenderTriangularMarker(zOrder, color, width, height, location),
            MarkerKind.Star => RenderStarMarker(zOrder, color, width, height, location),
            MarkerKind.Diamond => RenderDiamondMarker(zOrder, color, width, height, location),
            MarkerKind.Ring => RenderRingMarker(zOrder, color, width, height, location),
            _ => throw new InvalidOperationException($"Unknown marker kind: {markerKind}")
        };

    /// <summary>
    /// Produces map elements without drawing anything; points whose kind is None are filtered out
    /// here so no empty element reaches the map.
    /// </summary>
    public static IEnumerable<IRenderableMapElement> RenderVisibleMarkers(IEnumerable<LinePoint> linePoints)
    {
        return linePoints.Where(x => x.ValueClipping == ClippingLocation.None)
            .Where(x => x.Style.MarkerKind != MarkerKind.None)
            .Select(x => new LineMarkerMapElement(x.Location, x.Style, x.NodeKey));
    }
    
    /// <summary>
    /// Unlike the map-element overload, this one does not filter out MarkerKind.None, which
    /// RenderMarker turns into an empty sequence.
    /// </summary>
    public static IEnumerable<IRenderArtifact> RenderVisibleMarkers(IEnumerable<LinePoint> linePoints, ISyntaxNodeProducer producer)
    {
        return linePoints.Where(x => x.ValueClipping == ClippingLocation.None)
            .SelectMany(x => RenderMarker(x, producer));
    }

    private static IEnumerable<IRenderArtifact> RenderCircularMarker(int zOrder, Color color, uint width, uint height, Point location)
    {
        var bounds = GetMarkerBounds(width, height, location);

        yield return new EllipseArtifact(bounds, zOrder, new SolidColorBrush(color), Pen.None);
    }

    private static IEnumerable<IRenderArtifact> RenderDiamondMarker(int zOrder, Color color, uint width, uint height, Point location)
    {
        var bounds = GetMarkerBounds(width, height, location);
        var diameter = bounds.Width * 1.15; // enlarge a bit to get a nicer look
        // d is half the enlarged size: a 10-wide marker gives diameter 11.5 and d 5.75. Only the
        // bounds width feeds this, so a diamond's height setting has no effect.
        var d = diameter / 2;

        // The four edges join the midpoints of the sides of a diameter-sized square, tracing top,
        // right, bottom and left in local coordinates whose origin is the square's top-left
        // corner.
        var segments = ImmutableArray.CreateBuilder<ISegment>(4);
        segments.Add(new LineSegment(new Point(d, 0), new Point(diameter, d)));
        segments.Add(new LineSegment(new Point(diameter, d), new Point(d, diameter)));
        segments.Add(new LineSegment(new Point(d, diameter), new Point(0, d)));
        segments.Add(new LineSegment(new Point(0, d), new Point(d, 0)));
        
        var figures = ImmutableArray.Create(new Figure(true, true, segments.MoveToImmutable()));
        var geometry = new PathGeometry(FillRule.EvenOdd, figures, diameter, diameter);
 
        // Shifting by (d, d) moves the center of the local square onto location.
        yield return PathArtifact.Create(location - new Vector(d, d), zOrder, new SolidColorBrush(color), Pen.None, geometry);
    }
    
    /// <summary>
    /// Mirrors the public AreaPoint overload for LinePoint values and serves the artifact overload
    /// of RenderVisibleMarkers.
    /// </summary>
    private static IEnumerable<IRenderArtifact> RenderMarker(LinePoint linePoint, ISyntaxNodeProducer producer)
    {
        var zOrder = linePoint.Style.ZOrder;
        var color = linePoint.Style.MarkerFill;
        var width = linePoint.Style.MarkerWidth;
        var height = linePoint.Style.MarkerHeight;
        var location = linePoint.Location;

        return RenderMarker(linePoint.Style.MarkerKind, zOrder, color, width, height, location);
    }

    private static IEnumerable<IRenderArtifact> RenderRingMarker(int zOrder, Color color, uint width, uint height, Point location)
    {
        var fullBounds = GetMarkerBounds(width, height, location);
        var thickness = RingStrokeThickness(width, height);
        // The stroke is centered on the ellipse outline, so the ellipse is inset by half the
        // thickness on every side and shrunk by the full thickness, keeping the painted ring
        // inside the full bounds; 10×8 with thickness 2 gives an 8×6 ellipse. Math.Max keeps the
        // size from going negative when the thickness exceeds a side.
        var strokeBounds = new Rectangle(
            fullBounds.X + thickness / 2,
            fullBounds.Y + thickness / 2,
            Math.Max(0, fullBounds.Width - thickness),
            Math.Max(0, fullBounds.Height - thickness));

        // A fully transparent color yields no artifact at all, so the white interior is not
        // painted either.
        if (color.A != 0)
        {
            // The point's color is used only for the stroke; the interior is always filled with
            // RingInteriorColor.
            yield return new EllipseArtifact(
                strokeBounds,
                zOrder,
                new SolidColorBrush(RingInteriorColor),
                Pen.Create(color, thickness));
        }
    }

    private static IEnumerable<IRenderArtifact> RenderSquareMarker(int zOrder, Color color, uint width, uint height, Point location)
    {
        var bounds = GetMarkerBounds(width, height, location);

        yield return new RectangleArtifact(bounds, zOrder, new SolidColorBrush(color), Pen.None);
    }

    private static IEnumerable<IRenderArtifact> RenderStarMarker(int zOrder, Color color, uint width, uint height, Point location)
    {
        var bounds = GetMarkerBounds(width, height, location);

        yield return new StarArtifact(bounds, zOrder, new SolidColorBrush(color), Pen.None);
    }

    private static IEnumerable<IRenderArtifact> RenderTriangularMarker(int zOrder, Color color, uint width, uint height, Point location)
    {
        var bounds = GetMarkerBounds(width, height, location);

        yield return new TriangleArtifact(bounds, zOrder, new SolidColorBrush(color), Pen.None);
    }
}
