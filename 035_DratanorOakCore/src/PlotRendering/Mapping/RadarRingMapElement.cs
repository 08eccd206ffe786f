/*
 * Draws a single closed ring through the given vertices as an outline-only path. Render builds a
 * polygon path against the vertices' bounding box and places it at that box's corner plus the
 * render offset. The fill brush is transparent, so only the pen shows. Bounds and the single
 * collision rectangle both come from that same bounding box.
 */
using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <inheritdoc cref="IRenderableMapElement"/>
public sealed class RadarRingMapElement : IRenderableMapElement
{
    public RadarRingMapElement(
        ImmutableArray<Point> vertices,
        Color color,
        double thickness,
        Line? dashStyle = null,
        int zOrder = 0)
    {
        Vertices = vertices;
        Color = color;
        Thickness = thickness;
        // A null dash style falls back to a solid line.
        DashStyle = dashStyle ?? Line.Solid;
        ZOrder = zOrder;
    }

    public Color Color { get; }
    public Line DashStyle { get; }

    public int ZOrder { get; }

    public double Thickness { get; }

    public ImmutableArray<Point> Vertices { get; }
    public Rectangle BoundingBox => Rectangle.From(Vertices.AsSpan());

    /// <inheritdoc />
    public Rectangle Bounds => BoundingBox;

    /// <inheritdoc />
    public IEnumerable<Rectangle> Primitives
    {
        get { yield return BoundingBox; }
    }

    public bool IsSame(ICollidablePlotElement other) => other == this;

    /// <inheritdoc />
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Fewer than two vertices cannot form a ring, so nothing is yielded.
        if (Vertices.Length < 2)
            yield break;

        var bounds = BoundingBox;

        var path = RadarGeometryHelper.BuildClosedPolygon(Vertices, bounds);
        yield return new PathArtifact(bounds.Point + offset, 1d, ZOrder, new SolidColorBrush(Colors.Transparent), DashStyle, Pen.Create(Color, Thickness), path);
    }
}
