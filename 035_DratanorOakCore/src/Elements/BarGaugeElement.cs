/*
 * Draws a horizontal bar gauge as a list of layered render artifacts and positions one child label
 * relative to the filled end of the bar. All configuration lives in an immutable Node record
 * holding the style, the source path and an optional outside label, and that record is carried in
 * the element node argument. Create wraps the record through DefaultStack, and the constructor
 * reads it back, so BarGaugeStyle and NodePath are views of that node. Arrange and the rounded bar
 * geometry both size the bar with CalculateBarWidth. Render uses CreateRectangle, which picks a
 * plain rectangle or a rounded path built in unit-size coordinates.
 */
using System.Collections.Immutable;

using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Elements;
/// <summary>
/// Represents a <see cref="Control" /> element that displays a graphical bar gauge.
/// </summary>
/// <category>Elements/Other</category>
public class BarGaugeElement : Control, IRectangleGizmoElement {
    /// <summary>
    /// Immutable per-element state; replacing this node is how the element gets a new style, path
    /// or outside label.
    /// </summary>
    internal sealed record class Node(
        ISyntaxNodePath NodePath,
        BarGaugeStyle BarGaugeStyle,
        Dratanor.Elements.Element? OutsideLabelElement
    ) : IElementNode;

    internal static BarGaugeElement Create(
        ISyntaxNodePath nodePath,
        BarGaugeStyle barGaugeStyle,
        Dratanor.Elements.Element? outsideLabel
    ) => new(CreateNode(nodePath, barGaugeStyle, outsideLabel));

    /// <summary>
    /// Initializes a new instance of the BarGaugeElement class.
    /// </summary>
    /// <param name="arg">The element node argument used to initialize the element node.</param>
    protected internal BarGaugeElement(ElementNodeArgument arg) : base(Dratanor.Elements.Element.GetBaseArgument(arg)) {
        // The argument must contain a Node, because every property of this element reads from the
        // stored record.
        BarGaugeElementNode = arg.GetNode<Node>();
    }

    internal Node BarGaugeElementNode { get; }

    /// <summary>
    /// Gets the bar gauge style configuration for this element.
    /// </summary>
    public BarGaugeStyle BarGaugeStyle => BarGaugeElementNode.BarGaugeStyle;

    /// <summary>
    /// Gets the path to the syntax element that originated this element.
    /// </summary>
    /// <value>The path representing the source location of this element within the config.</value>
    public ISyntaxNodePath NodePath => BarGaugeElementNode.NodePath;

    /// <summary>
    /// Centres the child vertically and chooses x from the label placement; any placement not
    /// matched below leaves x at 0. FollowsLabel reports that the label sits outside the filled
    /// part.
    /// </summary>
    private (Point Position, bool FollowsLabel) CalculateChildPosition(
        Size childSize,
        Size arrangeSize
    ) {
        bool followsLabel = false;
        var y = arrangeSize.Height / 2 - childSize.Height / 2;
        double x = 0;
        var barWidth = CalculateBarWidth(arrangeSize, BarGaugeStyle.Fraction);
        switch(BarGaugeStyle.BarGaugeLabelPlacement) {
            case BarGaugeLabelPlacementCenter:
                x = arrangeSize.Width / 2 - childSize.Width / 2;
                break;
            case BarGaugeLabelPlacementRightAligned:
                x = arrangeSize.Width - childSize.Width;
                break;
            case BarGaugeLabelPlacementRightFollow:
                // Example: arrange width 200, bar width 100, child width 40 gives 100 + 40 < 200,
                // so x = 100 just past the bar end. With bar width 180 the label does not fit, so
                // x = 140, inside the bar.
                x = barWidth;
                if(x + childSize.Width < arrangeSize.Width) {
                    followsLabel = true;
                }
                else {
                    x = Math.Max(0, x - childSize.Width);
                }

                break;
            case BarGaugeLabelPlacementLeftFollow:
                // The label is placed inside the bar, ending at the bar end; if that start is at
                // or left of 0 it is moved to the bar end instead, capped at the arrange width.
                x = barWidth - childSize.Width;
                if(x <= 0) {
                    followsLabel = true;
                    x = Math.Min(arrangeSize.Width, x + childSize.Width);
                }

                break;
        }
        return (new(x, y), followsLabel);
    }
    private double CalculateBarWidth(
        Size size,
        double fraction
    ) {
        // A near-zero fraction yields no bar at all rather than the minimum width below.
        if(fraction.IsCloseTo(0)) {
            return 0;
        }

        var minCornerRadiusPixel = Math.Min(size.Width, size.Height) * BarGaugeStyle.CornerRadius;

        // The minimum width is twice the corner radius used in CreateBarGeometry (half the short
        // side times CornerRadius), so both end arcs always fit. Example: size 100x20,
        // CornerRadius 0.5, fraction 0.01 gives max(1, 10) = 10, with corner radius 5.
        return Math.Max(fraction * size.Width, minCornerRadiusPixel);
    }

    private PathGeometry CreateBarGeometry(
        Rectangle bounds,
        double fraction
    ) {
        // The geometry is built in unit-size coordinates rather than pixels, and the PathGeometry
        // records that size for the later stretch over the real bounds.
        var unitSize = GetUnitSize(bounds);
        var cornerRadius = Math.Min(unitSize.Width, unitSize.Height) / 2 * BarGaugeStyle.CornerRadius;
        var barWidth = CalculateBarWidth(unitSize, fraction);
        var barHeight = unitSize.Height;
        // Eight points run clockwise around the rounded bar, two per side, each inset from a
        // corner by the corner radius.
        var p1 = new Point(cornerRadius, 0);
        var p2 = new Point(barWidth - cornerRadius, 0);
        var p3 = new Point(barWidth, cornerRadius);
        var p4 = new Point(barWidth, barHeight - cornerRadius);
        var p5 = new Point(barWidth - cornerRadius, barHeight);
        var p6 = new Point(cornerRadius, barHeight);
        var p7 = new Point(0, barHeight - cornerRadius);
        var p8 = new Point(0, cornerRadius);
        // Straight edges alternate with quarter arcs, giving a closed figure of exactly eight
        // segments to match the builder capacity that MoveToImmutable needs.
        var segmentsBuilder = ImmutableArray.CreateBuilder<ISegment>(8);
        var arcSize = new Size(cornerRadius, cornerRadius);
        segmentsBuilder.Add(new LineSegment(p1, p2));
        segmentsBuilder.Add(new ArcSegment(p2, p3, arcSize, 0, SweepDirection.Counterclockwise, false));
        segmentsBuilder.Add(new LineSegment(p3, p4));
        segmentsBuilder.Add(new ArcSegment(p4, p5, arcSize, 0, SweepDirection.Counterclockwise, false));
        segmentsBuilder.Add(new LineSegment(p5, p6));
        segmentsBuilder.Add(new ArcSegment(p6, p7, arcSize, 0, SweepDirection.Counterclockwise, false));
        segmentsBuilder.Add(new LineSegment(p7, p8));
        segmentsBuilder.Add(new ArcSegment(p8, p1, arcSize, 0, SweepDirection.Counterclockwise, false));
        var figures = ImmutableArray.Create(
            new Figure(true, true, segmentsBuilder.MoveToImmutable())
        );
        return new PathGeometry(FillRule.EvenOdd, figures, unitSize.Width, unitSize.Height);
    }

    /// <summary>
    /// Registers the Node through DefaultStack so the constructor can read it back with GetNode.
    /// </summary>
    private static ElementNodeArgument CreateNode(
        ISyntaxNodePath nodePath,
        BarGaugeStyle barGaugeStyle,
        Dratanor.Elements.Element? outsideLabel
    )
        => DefaultStack.Add(new Node(nodePath, barGaugeStyle, outsideLabel));

    /// <summary>
    /// The cornerRadius argument only chooses the artifact kind; the rounded path takes its radius
    /// from BarGaugeStyle and widens tiny fractions to the minimum bar width, while the plain
    /// rectangle does not.
    /// </summary>
    private IRenderArtifact CreateRectangle(
        double cornerRadius,
        double fraction,
        Rectangle bounds,
        Color fillColor,
        double border,
        Color borderColor,
        object? data = null
    ) =>
        // if corner radius is zero the use a rectangle otherwise the more expensive path geometry
        cornerRadius.IsCloseTo(0)
            ? new Dratanor.Elements.Artifacts.RectangleArtifact(
                new Rectangle(
                    bounds.X,
                    bounds.Y,
                    bounds.Width * fraction,
                    bounds.Height
                ),
                ZOrder,
                new SolidColorBrush(fillColor),
                Pen.Create(borderColor, border),
                data
            )
            : Dratanor.Elements.Artifacts.PathArtifact.CreateUniformStretched(
                bounds,
                ZOrder,
                new SolidColorBrush(fillColor),
                Pen.Create(borderColor, border),
                CreateBarGeometry(bounds, fraction),
                data
            );

    /// <summary>
    /// Gives the shorter side the graphical unit size and scales the longer side by the aspect
    /// ratio.
    /// </summary>
    private static Size GetUnitSize(
        Rectangle bounds
    ) {
        // make sure corners are pleasantley round
        // and make a proper geometry
        var unitSize = SizeCalculation.CalculateGraphicalUnitSize(
            ModableDouble.Automatic,
            1,
            GraphicsKind.Rectangle
        );
        if(bounds.Width < bounds.Height && bounds.Width > 0) {
            // Example: bounds 30x300 give (unit, 10 * unit).
            return new(unitSize, (bounds.Height / bounds.Width) * unitSize);
        }
        else if(bounds.Height > 0) {
            // Example: bounds 300x30 give (10 * unit, unit); a zero width with positive height
            // also ends here as (0, unit).
            return new((bounds.Width / bounds.Height) * unitSize, unitSize);
        }
        else {
            // Zero or negative height with no usable width produces an empty size.
            return Size.Empty;
        }
    }

    /// <inheritdoc />
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(
        MeasureResult measureResult,
        Size arrangeSize
    ) {
        //Child must be explicitly arranged, even if they are shared with another control.
        ImmutableArray<ArrangeResult> childArrangements = ImmutableArray<ArrangeResult>.Empty;
        if(Child is not null) {

            // Only the first measured child is used, matching the single Child.
            var childMeasure = measureResult.Children[0];
            var (position, followsLabel) = CalculateChildPosition(childMeasure.DesiredSize, arrangeSize);
            var childRect = new Rectangle(position, childMeasure.DesiredSize);
            // When the label follows outside the bar, the outside label's measure replaces the
            // child's, but the rectangle keeps the size of the original child measure.
            if(followsLabel && BarGaugeElementNode.OutsideLabelElement is not null) {
                childMeasure = BarGaugeElementNode.OutsideLabelElement.Measure(
                    arrangeSize
                );
            }
            childArrangements = ImmutableArray.Create(
                Child.Arrange(
                    childMeasure,
                    childRect
                )
            );
        }
        return (
                arrangeSize,
                childArrangements,
                default
        );
    }




    /// <inheritdoc/>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        => (T)(object)new BarGaugeElement(arg);




    /// <inheritdoc/>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        => base.GetNodesReplacedBy(node)
        .Add((node as Node) ?? BarGaugeElementNode);

    /// <inheritdoc/>
    protected override (Rectangle effectiveBounds, IEnumerable<IRenderArtifact> data) RenderOverride(
        Rectangle bounds,
        object? data
    ) {
        // A degenerate area renders nothing but still reports its bounds.
        if(bounds.Width.IsLessThanOrCloseTo(0) || bounds.Height.IsLessThanOrCloseTo(0)) {
            return (bounds, []);
        }
        BarGaugeStyle barGaugeStyle = BarGaugeStyle;

        // Full-width transparent shape that draws only the border; it comes last in both results
        // so it is layered after the fill.
        var foregroundRect = CreateRectangle(barGaugeStyle.CornerRadius, 1, bounds, Colors.Transparent, barGaugeStyle.Border, barGaugeStyle.BorderColor);
        // With no fill, the background uses the full bounds and no bar is drawn.
        if(barGaugeStyle.Fraction.IsCloseTo(0)) {
            var backgroundRect = CreateRectangle(barGaugeStyle.CornerRadius, 1, bounds, barGaugeStyle.BackgroundColor, 0, Colors.Transparent);

            return (bounds, [backgroundRect, foregroundRect]);
        }
        else {
            // background is inset on every side by 1.25% of the height
            var offsetAndSizeFactonHeight = 0.025;
            // Example: height 40 moves the origin by 0.5 on each axis and shrinks width and height
            // by 1.
            var backgroundBounds = new Rectangle(bounds.X + bounds.Height * offsetAndSizeFactonHeight / 2, bounds.Y + bounds.Height * offsetAndSizeFactonHeight / 2, bounds.Width - bounds.Height * offsetAndSizeFactonHeight, bounds.Height - bounds.Height * offsetAndSizeFactonHeight);
            var backgroundRect = CreateRectangle(barGaugeStyle.CornerRadius, 1, backgroundBounds, barGaugeStyle.BackgroundColor, 0, Colors.Transparent);
            // The bar uses the full bounds, not the inset ones, so it covers the background edge.
            var barRect = CreateRectangle(barGaugeStyle.CornerRadius, barGaugeStyle.Fraction, bounds, barGaugeStyle.BarColor, 0, Colors.Transparent);

            return (bounds, [backgroundRect, barRect, foregroundRect]);
        }
    }


    /// <summary>
    /// Exposes the control's z-order through the gizmo interface explicitly.
    /// </summary>
    int IRectangleGizmoElement.ZOrder => ZOrder;
}
