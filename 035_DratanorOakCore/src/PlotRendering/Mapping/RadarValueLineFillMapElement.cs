/*
 * Fills the area enclosed by the vertices with one solid color and no outline, placing the path at
 * its bounding box corner plus the render offset.
 */
using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <inheritdoc cref="IRenderableMapElement"/>
public sealed class RadarValueLineFillMapElement : IRenderableMapElement
{
    public RadarValueLineFillMapElement(
        ImmutableArray<Point> vertices,
        Color fill,
        int zOrder)
    {
        Vertices = vertices;
        Fill = fill;
        ZOrder = zOrder;
    }

    public Color Fill { get; }
    public ImmutableArray<Point> Vertices { get; }
    public int ZOrder { get; }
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
        // Fewer than three vertices enclose no area, and a color with zero alpha would draw
        // nothing visible, so both cases yield no artifact.
        if (Vertices.Length < 3 || Fill.A == 0)
            yield break;

        var bounds = BoundingBox;

        // The path is built against the same bounds whose corner, plus the offset, becomes the
        // artifact origin.
        var path = RadarGeometryHelper.BuildClosedPolygon(Vertices, bounds, isClosed: true);
        yield return PathArtifact.Create(bounds.Point + offset, ZOrder, new SolidColorBrush(Fill), Pen.None, path);
    }
}
