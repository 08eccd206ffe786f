using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Stores the parent primitive that an anchored <see cref="LabelMapElement" /> is
/// attached to, together with geometry metadata needed to draw an anchor
/// line and to resolve overlaps against other labels during arrangement.
/// </summary>
/// <param name="Parent">The geometric shape this label is anchored to.</param>
/// <param name="OriginalAnchorDistance">
/// The distance from the parent's centre to the label's anchor point,
/// taken at construction time.
/// </param>
/// <param name="NudgeAnchorVector">
/// Vector from the label's position to its anchor point.
/// </param>
/// <param name="DrawLine">Whether to draw an anchor line from the label anchor to the parent.</param>
/// <param name="HasBeenPushedOutFromAxis">Whether the label has already been pushed outward off the anchor axis.</param>
/// <param name="OverrideRenderAnchor">Optional override for the point on <paramref name="Parent"/> used as the anchor-line origin.</param>
public sealed record LabelAnchoring(
    IArrangeMapPrimitive Parent,
    double OriginalAnchorDistance,
    Vector NudgeAnchorVector,
    bool DrawLine,
    bool HasBeenPushedOutFromAxis,
    Point? OverrideRenderAnchor)
{
    /// <summary>
    /// The point the label is anchored to: the centre of its parent.
    /// </summary>
    public Point GlobalAnchorPoint => Parent.Center;

    /// <summary>
    /// Factory method that creates a label anchoring by computing the nudge vector
    /// from the parent's center and the label's bounding box.
    /// </summary>
    /// <param name="parent">The geometric shape to anchor to.</param>
    /// <param name="labelBounds">The label's current bounding box.</param>
    /// <param name="drawLine">Whether to draw an anchor line from the label to the parent.</param>
    /// <returns>A new <see cref="LabelAnchoring"/> with the computed nudge vector and original distance.</returns>
    public static LabelAnchoring Create(
        IArrangeMapPrimitive parent,
        Rectangle labelBounds,
        bool drawLine)
    {
        Vector nudgeAnchorVector = LabelMapElementModule.CalculateNudgeAnchorVector(
            globalAnchor: parent.Center,
            labelBounds.Center,
            labelBounds.Size);

        // The nudge vector is relative to the label's origin corner, not its centre. For example,
        // origin (10,20) with nudge (5,0) gives an anchor at (15,20); with the parent centre at
        // (15,50) the original distance is 30.
        Point labelAnchor = labelBounds.Point + nudgeAnchorVector;

        // HasBeenPushedOutFromAxis always starts false, so PushOutFromLine can act on a freshly
        // anchored label exactly once.
        return new LabelAnchoring(
            Parent: parent,
            OriginalAnchorDistance: (labelAnchor - parent.Center).Length(),
            NudgeAnchorVector: nudgeAnchorVector,
            DrawLine: drawLine,
            HasBeenPushedOutFromAxis: false,
            OverrideRenderAnchor: null);
    }

    /// <summary>
    /// Factory method for creating a LabelAnchoring from an arbitrary point.
    /// Produces a degenerate Circle parent (zero radius at <paramref name="globalAnchor"/>).
    /// </summary>
    /// <param name="globalAnchor">The point to anchor to.</param>
    /// <param name="labelBounds">The label's current bounding box.</param>
    /// <param name="drawLine">Whether to draw an anchor line from the label to the anchor point.</param>
    /// <param name="renderAnchor">
    /// Optional override for the point on the degenerate Circle used as the anchor-line origin.
    /// </param>
    /// <returns>A new <see cref="LabelAnchoring"/> with a Circle parent, the computed nudge vector, and original distance.</returns>
    public static LabelAnchoring Create(
        Point globalAnchor,
        Rectangle labelBounds,
        bool drawLine,
        Point? renderAnchor = null)
    {
        // The nudge is computed against the raw point, which acts as the parent centre for this
        // overload.
        Vector nudgeAnchorVector = LabelMapElementModule.CalculateNudgeAnchorVector(
            globalAnchor,
            labelBounds.Center,
            labelBounds.Size);

        Point labelAnchor = labelBounds.Point + nudgeAnchorVector;

        // With a zero-radius circle, Parent.Center equals globalAnchor. The distance stored here
        // is therefore measured from the same centre as in the shape-based overloads.
        return new LabelAnchoring(
            Parent: new CirclePrimitive(new Circle(globalAnchor, 0)),
            OriginalAnchorDistance: (labelAnchor - globalAnchor).Length(),
            NudgeAnchorVector: nudgeAnchorVector,
            DrawLine: drawLine,
            HasBeenPushedOutFromAxis: false,
            OverrideRenderAnchor: renderAnchor);
    }

    /// <summary>
    /// Factory method for creating a LabelAnchoring from a <see cref="Circle"/>.
    /// </summary>
    /// <param name="parent">The circle to anchor to.</param>
    /// <param name="labelBounds">The label's current bounding box.</param>
    /// <param name="drawLine">Whether to draw an anchor line from the label to the circle.</param>
    /// <returns>A new <see cref="LabelAnchoring"/> with a Circle parent, the computed nudge vector, and original distance.</returns>
    public static LabelAnchoring Create(
        Circle parent,
        Rectangle labelBounds,
        bool drawLine)
    {
        Vector nudgeAnchorVector = LabelMapElementModule.CalculateNudgeAnchorVector(
            globalAnchor: parent.Center,
            labelBounds.Center,
            labelBounds.Size);

        Point labelAnchor = labelBounds.Point + nudgeAnchorVector;

        // The distance is taken from the circle's centre rather than its rim, so it does not
        // change with the radius.
        return new LabelAnchoring(
            Parent: new CirclePrimitive(parent),
            OriginalAnchorDistance: (labelAnchor - parent.Center).Length(),
            NudgeAnchorVector: nudgeAnchorVector,
            DrawLine: drawLine,
            HasBeenPushedOutFromAxis: false,
            OverrideRenderAnchor: null);
    }

    /// <summary>
    /// Factory method for creating a LabelAnchoring from a <see cref="Rectangle"/> bounds.
    /// </summary>
    /// <param name="parent">The rectangle to anchor to.</param>
    /// <param name="labelBounds">The label's current bounding box.</param>
    /// <param name="drawLine">Whether to draw an anchor line from the label to the rectangle.</param>
    /// <returns>A new <see cref="LabelAnchoring"/> with a Rectangle parent, the computed nudge vector, and original distance.</returns>
    public static LabelAnchoring Create(
        Rectangle parent,
        Rectangle labelBounds,
        bool drawLine)
    {
        Vector nudgeAnchorVector = LabelMapElementModule.CalculateNudgeAnchorVector(
            globalAnchor: parent.Center,
            labelBounds.Center,
            labelBounds.Size);

        Point labelAnchor = labelBounds.Point + nudgeAnchorVector;

        // The distance is measured from the rectangle's centre, which keeps OriginalAnchorDistance
        // comparable across all parent kinds.
        return new LabelAnchoring(
            Parent: new RectanglePrimitive(parent),
            OriginalAnchorDistance: (labelAnchor - parent.Center).Length(),
            NudgeAnchorVector: nudgeAnchorVector,
            DrawLine: drawLine,
            HasBeenPushedOutFromAxis: false,
            OverrideRenderAnchor: null);
    }
}
