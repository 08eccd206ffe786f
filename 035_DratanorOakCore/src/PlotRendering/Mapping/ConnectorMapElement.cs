/*
 * Represents a single straight connector line between two points, tied to a syntax node path. Its
 * one collision rectangle spans Start and End. Render emits one line artifact moved by the offset.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class ConnectorMapElement : IConnectorMapElement
{
    public ConnectorMapElement(
        Point start,
        Point end,
        int zOrder,
        Line line,
        double thickness,
        Color color,
        ISyntaxNodePath path)
    {
        Start = Validation.ValidateArgument(start, nameof(start));
        End = Validation.ValidateArgument(end, nameof(end));
        ZOrder = zOrder;
        Line = line;
        LineThickness = thickness;
        Color = color;
        NodePath = path;
    }

    /// <summary>
    /// Merges every primitive into one rectangle, starting from Rectangle.Empty. With only the
    /// Start–End rectangle, the result is that rectangle merged with the empty one.
    /// </summary>
    public Rectangle BoundingBox =>
        Primitives.Aggregate(Bounds, (a, b) => b.SurroundingRectangle(a));

    public Rectangle Bounds => Rectangle.Empty;

    public Color Color { get; }

    public Point End { get; }

    public Line Line { get; }

    public double LineThickness { get; }

    public ISyntaxNodePath NodePath { get; }

    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            // The diagonal from Start to End defines the rectangle, so a sloped line collides
            // across its whole box.
            yield return new Rectangle(Start, End);
        }
    }

    public Point Start { get; }

    public int ZOrder { get; }

    /// <summary>
    /// Reference comparison: only this exact instance counts as the same.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => other == this;

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Only the endpoints are shifted; clipBounds does not limit the drawn line.
        var artifact = new LineArtifact(Start + offset, End + offset, ZOrder, Line, LineThickness, Color);

        yield return artifact;
    }
}
