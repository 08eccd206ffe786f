/*
 * Places a scatter plot gizmo as a map element that occupies and draws one fixed rectangle.
 * Collision sees only Bounds, and Render emits a transparent rectangle with a 1-pixel blue border
 * that carries the gizmo source.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Represents a ScatterPlot Gizmo map element.
/// </summary>
public record ScatterPlotGizmoMapElement(
    Rectangle Bounds,
    ScatterPlotGizmoSource GizmoSource,
    int ZOrder) : IRenderableMapElement
{
    public Rectangle BoundingBox => Bounds;

    public IEnumerable<Rectangle> Primitives => GetPrimitives();

    /// <summary>
    /// Record equality compares Bounds, GizmoSource and ZOrder by value, so a separately built
    /// element with equal members counts as the same.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => other is ScatterPlotGizmoMapElement element && element == this;

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        var background = new SolidColorBrush(Colors.Transparent);
        var border = Pen.Create(Colors.Blue, 1);
        yield return new RectangleArtifact(Bounds.Offset(offset), ZOrder, background, border, GizmoSource);
    }

    private IEnumerable<Rectangle> GetPrimitives()
    {
        yield return Bounds;
    }
}
