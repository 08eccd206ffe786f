using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Extensions;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Grunt.Chromatics;
using Thickness = Dratanor.Elements.Primitives.Thickness;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Represents a label within the plot rendering pipeline — immutable,
/// spatially positioned, and equipped with a priority vector and alternate
/// positions used for collision-aware anchoring during arrangement.
/// </summary>
public sealed class LabelMapElement : IRenderableMapElement, ICollidablePlotElement
{
    /// <summary>
    /// This is filled lazily by Primitives and never reset. That is sound only because every With*,
    /// Offset and Promote call builds a new instance with an empty cache.
    /// </summary>
    private Rectangle[]? _drawBounds;

    #region IRenderableMapElement

    /// <summary>
    /// Gets the color used when the anchor line is drawn between this label and its parent.
    /// </summary>
    public Color AffinityLineColor => ChartLabel.AffinityLineColor;

    /// <summary>
    /// Gets the stroke width of the anchor line between this label and its parent.
    /// </summary>
    public double AffinityLineThickness => ChartLabel.LineThickness;

    /// <summary>
    /// Gets the bounding box that encloses all rendered primitives plus padding.
    /// </summary>
    public Rectangle BoundingBox => Primitives
        .DefaultIfEmpty(Bounds)
        .Aggregate((a, x) => a.SurroundingRectangle(x))
        .Inflate(new Size(Padding, 0));

    /// <summary>
    /// Gets the rectangle this label occupies.
    /// </summary>
    public Rectangle Bounds { get; }

    /// <summary>
    /// Gets the chart label containing the label content and placement.
    /// </summary>
    public ChartLabel ChartLabel { get; }

    /// <summary>
    /// Gets the UI element that holds the label content.
    /// </summary>
    public ChartLabelElement Element => ChartLabel.Element;

    /// <summary>
    /// Gets a value indicating whether this label was manually positioned by the user
    /// (<see cref="Plotting.LabelPlacement.ILabelPlacementManual"/>).
    /// </summary>
    public bool IsManual => ChartLabel.LabelPlacement is Plotting.LabelPlacement.ILabelPlacementManual;

    /// <summary>
    /// Gets the geometric attachment that anchors this label to its parent shape,
    /// or <see langword="null"/> when the label is not anchored.
    /// </summary>
    public LabelAnchoring? LabelAnchoring { get; }

    /// <summary>
    /// Gets the placement of the associated chart label.
    /// </summary>
    public ILabelPlacement LabelPlacement => ChartLabel.LabelPlacement;

    /// <summary>
    /// Gets the syntax node path from the underlying chart label element.
    /// </summary>
    public ISyntaxNodePath NodePath => Element.NodePath;

    /// <summary>
    /// Gets alternate positions that can be promoted in place of the current one.
    /// </summary>
    public FunctionalList<LabelMapElementAlternatePosition> Options { get; }

    /// <summary>
    /// Gets the horizontal padding added to the bounding box.
    /// </summary>
    public double Padding { get; }

    /// <summary>
    /// Gets an optional direction hint for arranging this label.
    /// </summary>
    public Vector? PriorityVector { get; }

    /// <summary>
    /// Gets the draw bounds of the rendered label artifacts, used for
    /// bounding-box calculations.
    /// </summary>
    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            // The label is rendered at zero offset, so the cached rectangles sit at Bounds. Empty
            // Bounds caches an empty array.
            _drawBounds ??= RenderLabel(Vector.Zero)
                .Select(x => x.GetDrawBounds())
                .ToArray();
            return _drawBounds;
        }
    }

    #endregion

    #region Render

    /// <summary>
    /// Recalculates the local anchor offset from the virtual global anchor position.
    /// Used to position the rendered label so its anchor point aligns with the nudge vector.
    /// </summary>
    private Vector CalculateLocalAnchorFromVirtualGlobalAnchor()
    {
        // An unanchored label uses its own origin as the local anchor.
        if (LabelAnchoring is null)
            return Vector.Zero;

        // Only the length of this centre-to-centre vector is used below; its direction is replaced
        // by the nudge direction.
        Vector anchorDistance = LabelAnchoring.Parent.Center - Bounds.Center;
        // This is the direction from the label centre toward its nudge anchor point.
        Vector anchorDirection = (Bounds.Point + LabelAnchoring.NudgeAnchorVector - Bounds.Center).Normalized();

        // Padding scales with the font size found here, falling back to 9 when the child is not a
        // TextFlow. For example, size 12 gives 3 units per padded side.
        double smallerFontSize = Element.Child is TextFlow textFlow
            ? textFlow.FindLargestFontSize()
            : 9;

        Thickness padding = new(0, 0, 0, 0);
        double verticalPadding = smallerFontSize * 0.25;
        double horizontalPadding = smallerFontSize * 0.25;

        // Padding applies only when the anchor direction runs across the text lines. That means
        // horizontal text anchored mostly above or below it, or vertical text anchored mostly to a
        // side. A tie pads horizontal text but not vertical text; in every other case the padding
        // stays zero.
        if (IsVertical() is false && Math.Abs(anchorDirection.X) <= Math.Abs(anchorDirection.Y))
        {
            padding = new Thickness(horizontalPadding, verticalPadding, horizontalPadding, verticalPadding);
        }
        else if (IsVertical() is true && Math.Abs(anchorDirection.X) > Math.Abs(anchorDirection.Y))
        {
            padding = new Thickness(verticalPadding, horizontalPadding, verticalPadding, horizontalPadding);
        }

        // The parent centre is projected along the label's anchor direction by the
        // centre-to-centre distance. For example, parent (0,0) and label centre (0,40) with
        // direction (0,1) give a virtual anchor at (0,40).
        Point virtualAnchor = LabelAnchoring.Parent.Center + (anchorDirection * anchorDistance.Length());
        Rectangle labelWithPadding = Bounds.AddPadding(padding);
        Vector renderAnchor = LabelMapElementModule.CalculateLocalAnchor(virtualAnchor, labelWithPadding);

        // The local anchor is relative to the padded rectangle's origin; adding this offset
        // re-bases it onto Bounds.Point, which callers add.
        Vector paddingOffset = labelWithPadding.Point - Bounds.Point;
        return renderAnchor + paddingOffset;
    }

    /// <summary>
    /// Produces the anchor-line artifacts connecting this label to its parent shape.
    /// Draws from the parent's closest edge point to the label's local anchor with
    /// inset offsets, gated by <see cref="WillDrawLineBetweenAnchors"/>.
    /// </summary>
    /// <param name="offset">Additional translation offset to apply.</param>
    /// <returns>A sequence of render artifacts for the anchor line, or empty when no line should draw.</returns>
    private IEnumerable<IRenderArtifact> RenderAnchoring(Vector offset)
    {
        if (LabelAnchoring is null)
            yield break;

        // Empty bounds draw no line, matching RenderLabel, which draws no text for them.
        if (Bounds.IsEmpty)
            yield break;

        Point localAnchor = Bounds.Point + CalculateLocalAnchorFromVirtualGlobalAnchor();
        // An explicit OverrideRenderAnchor always wins over the computed edge point.
        Point drawAnchorOnParent = LabelAnchoring.OverrideRenderAnchor
            ?? LabelAnchoring.Parent.CalculateClosestPointOnEdgeFromCenterTo(localAnchor);

        Vector drawVector = localAnchor - drawAnchorOnParent;
        Point startPoint = drawAnchorOnParent + offset;
        // endPoint works out to localAnchor + offset.
        Point endPoint = drawAnchorOnParent + offset + drawVector;

        Vector fullVector = endPoint - startPoint;
        double fullLength = fullVector.Length();
        // Both ends are trimmed by at most 3 units and never by more than a third of the length.
        // For example, length 6 gives an inset of 2, leaving a middle segment of 2.
        double inset = Math.Min(3, fullLength / 3);
        Vector unitVector = fullVector.Normalized();
        startPoint += inset * unitVector;
        endPoint -= inset * unitVector;

        // The check uses the untranslated parent point because Bounds is untranslated too.
        if (!WillDrawLineBetweenAnchors(drawAnchorOnParent))
            yield break;

        // The line shares the label element's z-order.
        yield return new LineArtifact(
            startPoint,
            endPoint,
            Element.ZOrder,
            Line.Solid,
            AffinityLineThickness,
            AffinityLineColor);
    }

    /// <summary>
    /// Produces the label content artifacts by arranging and rendering the underlying
    /// <see cref="ChartLabelElement"/>.
    /// </summary>
    /// <param name="offset">Additional translation offset.</param>
    /// <returns>A sequence of render artifacts for the rendered label text, or empty when bounds are empty.</returns>
    private IEnumerable<IRenderArtifact> RenderLabel(Vector offset)
    {
        ChartLabelElement labelElement = Element;

        if (Bounds.IsEmpty)
            return [];

        // Arranging happens on every call; only Primitives caches the result.
        ArrangeResult arrangeResult = Element.ArrangeElement(Bounds);
        // A null render result yields no artifacts instead of failing.
        return labelElement.Render(arrangeResult, (Point)offset)?.GetOrderedArtifactsRecursive()
            ?? [];
    }

    #endregion

    #region Construction

    /// <summary>
    /// Creates a label map element at a specific point with <see cref="ChartLabel.Size"/> as its bounds.
    /// </summary>
    /// <param name="label">The chart label content and configuration.</param>
    /// <param name="position">The placement point for the label.</param>
    /// <returns>A new label map element centred on <paramref name="position"/>.</returns>
    public static LabelMapElement Create(ChartLabel label, Point position)
    {
        // The position is treated as the centre of the label, not its corner.
        Rectangle bounds = Rectangle.CenteredOn(position, label.Size);
        return Create(label, bounds);
    }

    /// <summary>
    /// Creates a label map element within the specified rectangular bounds.
    /// </summary>
    /// <param name="label">The chart label content and configuration.</param>
    /// <param name="bounds">The spatial region the label should occupy.</param>
    /// <returns>A new label map element with zero padding and no alternate positions.</returns>
    public static LabelMapElement Create(ChartLabel label, Rectangle bounds)
    {
        // New labels start with no priority vector, anchoring or options, and with zero padding.
        return new LabelMapElement(label, Validation.ValidateArgument(bounds), null);
    }

    #endregion

    #region ICollidablePlotElement

    /// <summary>
    /// Returns a copy of this label whose content is wrapped in a border with the
    /// given background, at the element's z-order.
    /// </summary>
    /// <param name="color">The background fill color.</param>
    /// <returns>A new <see cref="LabelMapElement"/> with background styling applied to its element;
    /// anchoring, options, and padding are preserved.</returns>
    public LabelMapElement InjectBackgroundFill(Color color)
    {
        // The existing child is wrapped, and the element's z-order is copied so the fill sits on
        // the label's own layer.
        Border border = Border.Create().WithBackground(color)
            .WithZOrder(Element.ZOrder)
            .WithChild(Element.Child);

        ChartLabel label = ChartLabel.WithElement(ChartLabel.Element.WithChild(border));
        // The new instance has an empty draw-bounds cache, so Primitives picks up the border.
        return new LabelMapElement(label, Bounds, PriorityVector, LabelAnchoring, Options, Padding);
    }

    /// <summary>
    /// Returns <see langword="true"/> when <paramref name="other"/> refers to the same logical
    /// element (same chart node path).
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) =>
        other is LabelMapElement lab && Element.NodePath.NodePathIsSame(lab.Element.NodePath);

    /// <summary>
    /// Returns a copy of this label offset by the given amount, preserving all properties.
    /// </summary>
    /// <param name="offset">The 2-D displacement to apply.</param>
    /// <returns>A new <see cref="LabelMapElement"/> with offset bounds.</returns>
    public LabelMapElement Offset(Vector offset)
    {
        Rectangle newBounds = Bounds.Offset(offset);
        // Anchoring is kept unchanged. Because NudgeAnchorVector is relative to Bounds.Point, the
        // anchor point moves with the label while Parent stays put.
        return new LabelMapElement(ChartLabel, Validation.ValidateArgument(newBounds), PriorityVector, LabelAnchoring, Options, Padding);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns true if the element's text content is rotated 90° (vertically oriented text).
    /// </summary>
    public bool IsVertical()
    {
        if (Element.Child is not TextFlow textFlow)
            return false;

        // The C# remainder keeps the dividend's sign: 270 and 450 give 90, but -90 gives -90.
        double rotation = textFlow.Rotation % 180;
        // Exact equality, so a rotation such as 89.9 counts as horizontal.
        return rotation == 90;
    }

    /// <summary>
    /// Returns a copy of this label offset by the given amount, keeping its anchoring.
    /// </summary>
    /// <param name="offset">The 2-D displacement to apply.</param>
    /// <returns>A new <see cref="LabelMapElement"/> with offset bounds.</returns>
    public LabelMapElement OffsetAnchored(Vector offset)
    {
        Rectangle newBounds = Bounds.Offset(offset);
        return new LabelMapElement(ChartLabel, Validation.ValidateArgument(newBounds), PriorityVector, LabelAnchoring, Options, Padding);
    }

    /// <summary>
    /// Returns a copy of this label with the primary bounds replaced by an alternate
    /// option if the option exists in the options list.
    /// </summary>
    public LabelMapElement PromoteOption(LabelMapElementAlternatePosition option)
    {
        if (Options.Length is 0)
            return this;

        // An option that is not in the list leaves the label unchanged.
        if (Options.Contains(option))
        {
            Rectangle newBounds = option.Bounds;
            Vector? newPriorityVector = PriorityVector;
            // The promoted option is removed so it cannot be promoted twice. Anchoring is taken
            // from the option, and the priority vector and padding carry over.
            return new LabelMapElement(ChartLabel, newBounds, newPriorityVector, option.LabelAnchoring, Options.Remove(option), Padding);
        }

        return this;
    }

    /// <summary>
    /// Returns a copy of this label pushed outward from its anchor along the
    /// anchor direction and with its anchor line enabled.
    /// One-shot per element while HasBeenPushedOutFromAxis remains false.
    /// </summary>
    public LabelMapElement PushOutFromLine()
    {
        // A label already pushed out, or one with no anchoring, is returned unchanged.
        if (LabelAnchoring is null || LabelAnchoring.HasBeenPushedOutFromAxis)
            return this;

        // This points from the nudge anchor toward the label centre, so the shift moves the label
        // 3 units away from its anchor.
        Vector nudgeDirection = Bounds.Center - (Bounds.Point + LabelAnchoring.NudgeAnchorVector);
        nudgeDirection = nudgeDirection.Normalized();
        Vector shiftAmount = nudgeDirection * 3;

        Rectangle shiftedBounds = Bounds.Offset(shiftAmount);
        // DrawLine is forced on so the displaced label stays visibly connected to its parent.
        LabelAnchoring updatedLabelAnchoring = LabelAnchoring with
        {
            DrawLine = true,
            HasBeenPushedOutFromAxis = true
        };

        return new LabelMapElement(ChartLabel, shiftedBounds, PriorityVector, updatedLabelAnchoring, Options, Padding);
    }

    /// <summary>
    /// If this element is an axis label (annotated with <see cref="ValueAxisLabelAnnotation"/>),
    /// returns <see langword="true"/>.
    /// </summary>
    /// <returns><see langword="true"/> when this element is an axis label; <see langword="false"/> otherwise.</returns>
    public bool IsAxisLabel() => Element.NodePath.Current.Annotation is ValueAxisLabelAnnotation;

    /// <summary>
    /// Renders the label text and its optional anchor line.
    /// </summary>
    /// <param name="offset">The 2-D displacement to apply to the rendered element.</param>
    /// <param name="clipBounds">Unused.</param>
    /// <returns>A sequence containing the rendered label text artifacts and
    /// optional anchor-line artifacts.</returns>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Text artifacts come first in the sequence, then the anchor line.
        return RenderLabel(offset).Concat(RenderAnchoring(offset));
    }

    /// <summary>
    /// Returns the rendered text content of this label for debugging.
    /// </summary>
    public override string ToString()
    {
        // Children other than TextFlow show an empty text.
        string text = Element.Child is TextFlow tf ? tf.ToPlainString() : string.Empty;
        return "LabelMapElement: " + text;
    }

    /// <summary>
    /// Determines whether an anchor line should be drawn between this label and its parent
    /// at the specified anchor point.  Checks four conditions:
    /// 1. No anchoring = no line.
    /// 2. Draw anchor inside bounds = no line.
    /// 3. Draw anchor too close to the label's anchor = no line.
    /// 4. <see cref="LabelAnchoring.DrawLine"/> flag enabled.
    /// </summary>
    /// <param name="drawAnchor">The candidate anchor point to check.</param>
    /// <returns><see langword="true"/> when an anchor line should be drawn.</returns>
    public bool WillDrawLineBetweenAnchors(Point drawAnchor)
    {
        if (LabelAnchoring is null)
            return false;

        // An anchor point inside the label would put the line under the text, so none is drawn.
        if (Bounds.Contains(drawAnchor))
            return false;

        // A squared distance of 4 or less means the points are within 2 units of each other. For
        // example, a gap of 2 gives 4 and no line.
        double areaSquared = (drawAnchor - (Bounds.Point + LabelAnchoring.NudgeAnchorVector)).LengthSquared();
        if (areaSquared <= 4)
            return false;

        // The DrawLine flag is consulted only after the geometric checks pass.
        return LabelAnchoring.DrawLine;
    }

    /// <summary>
    /// Returns a copy of this label with its anchoring metadata and options replaced.
    /// </summary>
    /// <param name="anchoring">The new label anchoring to attach.</param>
    /// <param name="options">Alternate positions.</param>
    public LabelMapElement WithAnchoring(LabelAnchoring anchoring, FunctionalList<LabelMapElementAlternatePosition> options) =>
        new(ChartLabel, Bounds, PriorityVector, anchoring, options, Padding);

    /// <summary>
    /// Returns a copy of this label with its anchoring metadata replaced, keeping its alternate positions.
    /// </summary>
    /// <param name="anchoring">The new label anchoring to attach.</param>
    public LabelMapElement WithAnchoring(LabelAnchoring anchoring) => WithAnchoring(anchoring, Options);

    /// <summary>
    /// Returns a copy of this label with a new primary bounding box.
    /// </summary>
    /// <param name="bounds">The new spatial bounding box.</param>
    /// <returns>A new <see cref="LabelMapElement"/> with the new bounds.</returns>
    public LabelMapElement WithBounds(Rectangle bounds) =>
        new(ChartLabel, Validation.ValidateArgument(bounds), PriorityVector, LabelAnchoring, Options, Padding);

    /// <summary>
    /// Returns a copy of this label with new padding.
    /// </summary>
    public LabelMapElement WithPadding(double padding) =>
        new(ChartLabel, Bounds, PriorityVector, LabelAnchoring, Options, padding);

    /// <summary>
    /// Returns a copy of this label with a new priority vector.
    /// </summary>
    public LabelMapElement WithPriorityVector(Vector priorityVector) =>
        new(ChartLabel, Bounds, new Vector?(priorityVector), LabelAnchoring, Options, Padding);

    /// <summary>
    /// This is private, so every instance comes from Create, a With* method, Offset or
    /// PromoteOption.
    /// </summary>
    private LabelMapElement(
        ChartLabel chartLabel,
        Rectangle bounds,
        Vector? priorityVector,
        LabelAnchoring? labelAnchoring = null,
        FunctionalList<LabelMapElementAlternatePosition>? options = null,
        double padding = 0)
    {
        Bounds = bounds;
        LabelAnchoring = labelAnchoring;
        // A null options list becomes Empty, so Options is never null.
        Options = options ?? FunctionalList<LabelMapElementAlternatePosition>.Empty;
        Padding = padding;
        ChartLabel = chartLabel;
        PriorityVector = priorityVector;
    }
    #endregion
}
