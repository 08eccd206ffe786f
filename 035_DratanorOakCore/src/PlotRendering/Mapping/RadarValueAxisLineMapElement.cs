/*
 * Draws the value axis as one round-capped solid line from the minimum point to the maximum point.
 * Color, thickness and z-order are read from the axis visual's style each time it renders. The
 * caller supplies the bounds, and the element reports no collision rectangles.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <inheritdoc cref="IRenderableMapElement"/>
public sealed record RadarValueAxisLineMapElement(
    IValueAxisVisual ValueAxisVisual,
    Point MinPoint,
    Point MaxPoint,
    Rectangle Bounds) : IRenderableMapElement
{
    public Rectangle BoundingBox => Bounds;

    /// <inheritdoc />
    public IEnumerable<Rectangle> Primitives => [];

    public bool IsSame(ICollidablePlotElement other) => other == this;

    /// <inheritdoc />
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        var style = ValueAxisVisual.Style;
        yield return new LineArtifact(
            MinPoint + offset,
            MaxPoint + offset,
            zOrder: style.ZOrder,
            line: Line.Solid,
            thickness: style.LineThickness,
            color: style.LineColor,
            startCap: LineCap.Round,
            endCap: LineCap.Round);
    }
}
