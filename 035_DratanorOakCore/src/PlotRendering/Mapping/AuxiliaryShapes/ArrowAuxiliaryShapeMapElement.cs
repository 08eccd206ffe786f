using Dratanor.Elements;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;
using Vector2 = System.Numerics.Vector2;

namespace Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;

/// <summary>
/// Represents a mapped element for an arrow auxiliary shape, containing its start and end points.
/// </summary>
public sealed class ArrowAuxiliaryShapeMapElement : IRenderableMapElement, ICollidablePlotElement
{
    /// <summary>
    /// Creates a new <see cref="ArrowAuxiliaryShapeMapElement"/> instance.
    /// </summary>
    /// <param name="lineStart">The starting point of the arrow line.</param>
    /// <param name="lineEnd">The ending point of the arrow line.</param>
    /// <param name="auxiliary">The <see cref="ArrowPlotAuxiliaryShape"/> associated with this map element.</param>
    /// <returns>New <see cref="ArrowAuxiliaryShapeMapElement"/> instance.</returns>
    public static ArrowAuxiliaryShapeMapElement Create(
        Vector2 lineStart,
        Vector2 lineEnd,
        ArrowPlotAuxiliaryShape auxiliary)
    {
        // Head boxes are built around both ends so the bounds cover heads that stick out past the
        // line's own rectangle.
        Rectangle rect1 = ArrowModule.CreateArrowBoundingBox(auxiliary.LineThickness, (Point) lineStart);
        Rectangle rect2 = ArrowModule.CreateArrowBoundingBox(auxiliary.LineThickness, (Point) lineEnd);
        // The union of the line's span rectangle and both head boxes, e.g. a line from (0,0) to
        // (10,0) still gets vertical extent from the head boxes.
        Rectangle bounds = Rectangle.From((Point) lineStart, (Point) lineEnd).SurroundingRectangle(rect1).SurroundingRectangle(rect2);

        return new ArrowAuxiliaryShapeMapElement(
            lineStart,
            lineEnd,
            auxiliary,
            bounds);
    }

    private ArrowAuxiliaryShapeMapElement(
        Vector2 lineStart,
        Vector2 lineEnd,
        ArrowPlotAuxiliaryShape auxiliary,
        Rectangle bounds)
    {
        LineStart = lineStart;
        LineEnd = lineEnd;
        Auxiliary = auxiliary;
        Bounds = bounds;
    }

    /// <summary>The <see cref="ArrowPlotAuxiliaryShape"/> associated with this map element.</summary>
    public ArrowPlotAuxiliaryShape Auxiliary { get; }

    /// <inheritdoc />
    public Rectangle BoundingBox => Bounds;

    /// <summary>The bounding rectangle that encloses the arrow line and the start and end heads.</summary>
    public Rectangle Bounds { get; }

    /// <summary>The end point of the arrow line.</summary>
    public Vector2 LineEnd { get; }

    /// <summary>The start point of the arrow line.</summary>
    public Vector2 LineStart { get; }

    /// <inheritdoc />
    public IEnumerable<Rectangle> Primitives => [Bounds];

    /// <inheritdoc />
    public bool IsSame(ICollidablePlotElement other)
    {
        // Only another arrow element can match; other element types are never the same.
        if (other is not ArrowAuxiliaryShapeMapElement arrowAux)
        {
            return false;
        }

        // Identity goes by the shape's node path, not by reference, so two instances built for the
        // same shape count as the same.
        return arrowAux.Auxiliary.Path.NodePathIsSame(Auxiliary.Path);
    }

    /// <inheritdoc />
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        Point p1 = (Point) LineStart + offset;
        Point p2 = (Point) LineEnd + offset;

        // Both endpoints are shifted by the offset before drawing; the stored points stay
        // unshifted.
        return ArrowModule.RenderLineWithArrowHeads(
            p1,
            p2,
            Auxiliary.LineStyle,
            Auxiliary.LineThickness,
            Auxiliary.StartCap,
            Auxiliary.EndCap,
            Auxiliary.ZOrder,
            Auxiliary.Color);
    }
}
