using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;

/// <summary>
/// Represents a mapped element for the custom content of an auxiliary shape.
/// </summary>
public sealed class AuxiliaryShapeContentMapElement : IRenderableMapElement, ICollidablePlotElement
{
    /// <summary>
    /// Creates a new <see cref="AuxiliaryShapeContentMapElement"/> instance.
    /// </summary>
    /// <param name="auxiliaryMapElement">The auxiliary map element.</param>
    /// <param name="content">The content.</param>
    /// <returns>New <see cref="AuxiliaryShapeContentMapElement"/> instance.</returns>
    public static AuxiliaryShapeContentMapElement Create(
        RectangleAuxiliaryShapeMapElement auxiliaryMapElement,
        AuxiliaryShapeContent content)
    {
        // Content reuses the rectangle shape's bounds, so collision covers the whole shape rather
        // than only the content.
        return new AuxiliaryShapeContentMapElement(
            auxiliaryMapElement.Bounds,
            auxiliaryMapElement.AuxiliaryShape,
            content);
    }

    private AuxiliaryShapeContentMapElement(
        Rectangle bounds,
        IPlotAuxiliaryShape auxiliaryShape,
        AuxiliaryShapeContent content)
    {
        Bounds = bounds;
        // The gizmo box is the content size centred in the shape, e.g. a 20 by 10 content in a 100
        // by 50 shape at (0,0) spans (40,20) to (60,30).
        GizmoBounds = Rectangle.CenteredOn(Bounds.Center, content.ContentSize);
        Content = content;
        Auxiliary = auxiliaryShape;
    }

    /// <summary>The content of the auxiliary shape.</summary>
    public AuxiliaryShapeContent Content { get; }

    /// <summary>The auxiliary shape that the content is associated with.</summary>
    public IPlotAuxiliaryShape Auxiliary { get; }

    /// <inheritdoc />
    public Rectangle BoundingBox => Bounds;

    /// <summary>The bounding rectangle of the auxiliary shape.</summary>
    public Rectangle Bounds { get; }

    /// <summary>The bounding rectangle of the gizmo (the content).</summary>
    public Rectangle GizmoBounds { get; }

    /// <inheritdoc />
    public IEnumerable<Rectangle> Primitives => [Bounds];

    /// <inheritdoc />
    public bool IsSame(ICollidablePlotElement other)
    {
        if (other is not AuxiliaryShapeContentMapElement contentAux)
        {
            return false;
        }

        // Matches only another content element whose shape has the same node path.
        return contentAux.Auxiliary.Path.NodePathIsSame(Auxiliary.Path);
    }

    /// <inheritdoc />
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // An empty shape skips measuring and arranging and produces no artifacts.
        if (Bounds.IsEmpty)
        {
            return Enumerable.Empty<IRenderArtifact>();
        }

        // Content is measured and arranged on each Render call against the full shape bounds, not
        // the gizmo bounds.
        Dratanor.Elements.Results.MeasureResult measurement = Content.Element.Measure(Bounds.Size);
        Dratanor.Elements.Results.ArrangeResult arrangement = Content.Element.Arrange(measurement, Bounds);

        // A null render result becomes an empty sequence so callers always get an enumerable.
        return Content.Element.Render(arrangement, (Point) offset)?.GetOrderedArtifactsRecursive()
               ?? Enumerable.Empty<IRenderArtifact>();
    }
}
