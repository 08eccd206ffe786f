/*
 * Draws one straight spoke from the center to an end point as a single line artifact shifted by
 * the render offset. Its bounds and its only collision rectangle are the box spanning those two
 * points.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class RadarSpokeMapElement : IRenderableMapElement
{
    public RadarSpokeMapElement(
        Point center,
        Point end,
        Color color,
        double thickness,
        Line? dashStyle = null,
        int zOrder = 0)
    {
        Center = center;
        End = end;
        Color = color;
        Thickness = thickness;
        // Without a dash style the spoke is solid.
        DashStyle = dashStyle ?? Line.Solid;
        ZOrder = zOrder;
    }

    public Point Center { get; }
    public Color Color { get; }
    public Line DashStyle { get; }
    public Point End { get; }

    public int ZOrder { get; }

    public double Thickness { get; }

    public Rectangle BoundingBox => Rectangle.From([Center, End]);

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
        // Both endpoints are moved by the same offset, so the spoke keeps its length and
        // direction.
        yield return new LineArtifact(
            Center + offset,
            End + offset,
            zOrder: ZOrder,
            line: DashStyle,
            thickness: Thickness,
            color: Color);
    }
}
