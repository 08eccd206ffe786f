/*
 * Draws the connector line between two waterfall points as one line artifact. The constructor
 * validates both endpoints and copies the z-order, dash style, thickness, color, node path and
 * connector definition out of the connector result. Bounds, primitives and rendering all derive
 * from the stored Start and End.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class WaterfallConnectorMapElement : IRenderableMapElement
{
    public WaterfallConnectorMapElement(Point start, Point end, WaterfallConnectorResult connectorResult)
    {
        Start = start.ValidateArgument(nameof(start));
        End = end.ValidateArgument(nameof(end));
        ZOrder = connectorResult.ZOrder;
        Line = connectorResult.LineDashStyle;
        Thickness = connectorResult.LineThickness;
        Color = connectorResult.Color;
        Path = connectorResult.NodePath;
        Definition = connectorResult.Connector.Definition;
    }

    public Rectangle BoundingBox => Bounds;

    /// <summary>
    /// Aggregates the single primitive, so Bounds is the rectangle spanned by Start and End, with
    /// no allowance for thickness.
    /// </summary>
    public Rectangle Bounds => Primitives.Aggregate(Rectangle.Empty, (a, b) => b.SurroundingRectangle(a));

    public Color Color { get; }

    public WaterfallConnectorDefinition Definition { get; }

    public Point End { get; }

    public Line Line { get; }

    public ISyntaxNodePath Path { get; }

    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            yield return new Rectangle(Start, End);
        }
    }

    public Point Start { get; }

    public double Thickness { get; }

    public int ZOrder { get; }

    /// <summary>
    /// Identity is by reference, so two connectors with the same endpoints and style are still
    /// distinct for collision checks.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Start and End are stored unshifted; the offset is added only here, when the artifact is
        // created.
        var artifact = new LineArtifact(Start + offset, End + offset, ZOrder, Line, Thickness, Color);

        yield return artifact;
    }
}
