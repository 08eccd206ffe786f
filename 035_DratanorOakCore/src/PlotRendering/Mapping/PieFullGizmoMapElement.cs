/*
 * Holds a pie gizmo's bounds, syntax node path, size and z-order. It renders only a transparent
 * rectangle with a zero-width transparent pen at that z-order, so it takes part in collisions
 * while drawing nothing visible.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public record PieFullGizmoMapElement(Rectangle Bounds, ISyntaxNodePath NodePath, double Size, int ZOrder) : IRenderableMapElement
{
    public Rectangle BoundingBox => Bounds;

    public IEnumerable<Rectangle> Primitives => GetPrimitives();

    /// <summary>
    /// Record value equality makes any copy with equal bounds, path, size and z-order count as the
    /// same element.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => other is PieFullGizmoMapElement element && element == this;
    
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        yield return new RectangleArtifact(
            Bounds.Offset(offset),
            ZOrder,
            new SolidColorBrush(Colors.Transparent), 
            Pen.Create(Colors.Transparent, 0));
    }

    private IEnumerable<Rectangle> GetPrimitives()
    {
        yield return Bounds;
    }
}
