/*
 * Holds one cagr line as a map element. Its gizmo points are fixed when the element is created,
 * while the line endpoints can each be moved separately. Create starts the line endpoints at the
 * gizmo points, and WithLineStart and WithLineEnd return copies with one endpoint moved. Collision
 * uses only a box around the arrow tip. Render draws a solid line with an arrowhead only at its
 * end.
 */
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class CagrLineMapElement : IRenderableMapElement, ICollidablePlotElement
{
    public static CagrLineMapElement Create(Point gizmoStart, Point gizmoEnd, ICagrAuxiliary aux)
    {
        // Bounds comes from the two gizmo points and is passed unchanged to every copy made by
        // WithLineStart or WithLineEnd.
        var bounds = Rectangle.From([gizmoStart, gizmoEnd]);
        return new CagrLineMapElement(gizmoStart, gizmoEnd, gizmoStart, gizmoEnd, bounds, aux);
    }

    private CagrLineMapElement
    (
        Point gizmoStart,
        Point gizmoEnd,
        Point lineStart,
        Point lineEnd,
        Rectangle bounds,
        ICagrAuxiliary auxiliary
    )
    {
        GizmoStart = gizmoStart.ValidateArgument();
        GizmoEnd = gizmoEnd.ValidateArgument();

        LineStart = lineStart;
        LineEnd = lineEnd;

        Bounds = bounds;
        Auxiliary = auxiliary;
        // The arrow box is built from LineEnd, not GizmoEnd, so moving the end with WithLineEnd
        // also moves the collision box to the new tip.
        ArrowBoundingBox = ArrowModule.CreateArrowBoundingBox(auxiliary.LineThickness, LineEnd);
    }

    public Rectangle ArrowBoundingBox { get; }
    public ICagrAuxiliary Auxiliary { get; }
    public Rectangle Bounds { get; }
    /// <summary>
    /// Other elements collide only with the tip region, not with the whole span of the line.
    /// </summary>
    public Rectangle BoundingBox => ArrowBoundingBox;
    public Point GizmoEnd { get; }
    public Point GizmoStart { get; }
    public Point LineEnd { get; }
    public Point LineStart { get; }

    public ISyntaxNodePath NodePath => Auxiliary.Path;

    public double Thickness => Auxiliary.LineThickness;
    public IEnumerable<Rectangle> Primitives { get { yield return ArrowBoundingBox; } }

    public Rectangle SpaceBounds { get; }

    /// <summary>
    /// Elements count as the same by syntax node path alone, so a copy with moved endpoints still
    /// matches the element it was made from.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other)
    {
        return other is CagrLineMapElement o &&
               Auxiliary.Path.NodePathIsSame(o.NodePath);
    }

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // The offset is applied only when rendering; the stored points stay unshifted.
        var lineStart = LineStart + offset;
        var lineEnd = LineEnd + offset;

        return ArrowModule.RenderLineWithArrowHeads
        (
            lineStart,
            lineEnd,
            Line.Solid,
            Auxiliary.LineThickness,
            CapStyle.None,
            CapStyle.ArrowAtTip,
            Auxiliary.ZOrder,
            Auxiliary.LineColor
        );
    }

    public CagrLineMapElement WithLineEnd(Point lineEnd)
    {
        return new CagrLineMapElement(GizmoStart, GizmoEnd, LineStart, lineEnd, Bounds, Auxiliary);
    }

    public CagrLineMapElement WithLineStart(Point lineStart)
    {
        return new CagrLineMapElement(GizmoStart, GizmoEnd, lineStart, LineEnd, Bounds, Auxiliary);
    }
}
