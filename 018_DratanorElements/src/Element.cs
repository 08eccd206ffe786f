/*
 * Implements a measure–arrange–render layout pipeline for immutable elements whose layout settings
 * live in a shared Node record. Measure removes the margin, clamps the space to the MinMax limits,
 * calls MeasureOverride, then adds the margin back and caps it to the available space, flagging
 * clipping. Arrange takes that MeasureResult and a final rectangle, picks a client size from
 * alignment and max limits, calls ArrangeOverride and places the result by alignment and margin.
 * Render calls RenderOverride and then renders each arranged child, so each pass needs the
 * previous pass's result. Each public pass sends exceptions to FallbackReplacementOnError and
 * reruns the needed passes on the element it returns.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;

namespace Dratanor.Elements;

public abstract class Element {
    protected abstract (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize);

    protected abstract (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize);

    protected abstract (Rectangle effectiveBounds, IEnumerable<IRenderArtifact> data) RenderOverride(Rectangle bounds,
                                                                                                     object? data);

    /// <summary>
    /// Throws ArgumentNullException for a null argument and InvalidOperationException when it has
    /// no BaseArgument.
    /// </summary>
    public static ElementNodeArgument GetBaseArgument(ElementNodeArgument arg) {
        if (arg == null) {
            throw new ArgumentNullException(nameof(arg));
        }
        return arg.BaseArgument ?? throw new InvalidOperationException("This stack does not have a base stack");
    }

    internal Element(ElementNodeArgument arg) => ElementNode = arg.GetNode<Node>();

    internal Node ElementNode { get; }

    public double Height => ElementNode.Height;

    public HorizontalAlignment HorizontalAlignment => ElementNode.HorizontalAlignment;

    public LayoutTag? LayoutTag => ElementNode.LayoutTag;

    public Thickness Margin => ElementNode.Margin;

    public double MaxHeight => ElementNode.MaxHeight;

    public double MaxWidth => ElementNode.MaxWidth;

    public double MinHeight => ElementNode.MinHeight;

    public double MinWidth => ElementNode.MinWidth;

    public VerticalAlignment VerticalAlignment => ElementNode.VerticalAlignment;

    public Visibility Visibility => ElementNode.Visibility;

    public double Width => ElementNode.Width;

    public int ZOrder => ElementNode.ZOrder;

    /// <summary>
    /// Works in margin-free client space: the size is grown to the desired size, forced to it for
    /// non-stretch alignments, then capped by the max limits. The ink size returned by
    /// ArrangeOverride is then positioned inside finalRect.
    /// </summary>
    private ArrangeResult ArrangeCore(MeasureResult measureResult, Rectangle finalRect) {
        if (Rectangle.IsNaN(finalRect)) {
            throw new ArgumentException("Cannot be NaN", nameof(finalRect));
        }

        Size clientSize = finalRect.Size;
        Thickness margin = Margin;
        double marginWidth = margin.Left + margin.Right;
        double marginHeight = margin.Top + margin.Bottom;

        clientSize = new (
            Math.Max(0, clientSize.Width - marginWidth),
            Math.Max(0, clientSize.Height - marginHeight)
        );

        Size desiredSize;

        // A clipped measure keeps the unclipped size that MeasureCore stored before the max cap,
        // without margin. Otherwise DesiredSize includes the margin and has it removed here.
        if (measureResult.IsClipped) {
            desiredSize = measureResult.UnclippedDesiredSize;
        }
        else {
            desiredSize = new (
                Math.Max(0, measureResult.DesiredSize.Width - marginWidth),
                Math.Max(0, measureResult.DesiredSize.Height - marginHeight)
            );
        }

        if (clientSize.Width.LessThan(desiredSize.Width)) {
            clientSize = clientSize.WithWidth(desiredSize.Width);
        }

        if (clientSize.Height.LessThan(desiredSize.Height)) {
            clientSize = clientSize.WithHeight(desiredSize.Height);
        }

        // Only Stretch may take more than the desired size; Left, Center, Right and the vertical
        // equivalents arrange at exactly the desired size.
        if (HorizontalAlignment != HorizontalAlignment.Stretch) {
            clientSize = clientSize.WithWidth(desiredSize.Width);
        }

        if (VerticalAlignment != VerticalAlignment.Stretch) {
            clientSize = clientSize.WithHeight(desiredSize.Height);
        }

        MinMax minMax = new MinMax(this);

        // The limit is never below the desired size, so a child that measured wider than MaxWidth
        // is not shrunk here. For example, desired 300 with MaxWidth 250 gives limit 300.
        var widthLimit = Math.Max(desiredSize.Width, minMax.MaxWidth);

        if (widthLimit.LessThan(clientSize.Width)) {
            clientSize = clientSize.WithWidth(widthLimit);
        }

        var heightLimit = Math.Max(desiredSize.Height, minMax.MaxHeight);

        if (heightLimit.LessThan(clientSize.Height)) {
            clientSize = clientSize.WithHeight(heightLimit);
        }

        var (arrangeOverrideInkSize, children, arrangeData) = ArrangeOverride(measureResult, clientSize);
        if (Size.IsNaN(arrangeOverrideInkSize)) {
            throw new InvalidOperationException(
                $"ArrangeOverride in {GetType()} should not return NaN for ink size");
        }

        // The ink size is capped by the max limits even when the client size was not.
        Size finalRenderSize = new (
            Math.Min(arrangeOverrideInkSize.Width, minMax.MaxWidth),
            Math.Min(arrangeOverrideInkSize.Height, minMax.MaxHeight)
        );
        // Alignment is computed against finalRect minus the margin, not the grown clientSize, so
        // ink larger than the slot yields a negative offset for Center or Right.
        var w = Math.Max(0, finalRect.Width - marginWidth);
        var h = Math.Max(0, finalRect.Height - marginHeight);
        Point offset = ComputeAlignmentOffset(new Size(w, h), finalRenderSize);
        // Turns the slot-relative offset into absolute coordinates: the rectangle's origin plus
        // the margin's top-left.
        offset += (Vector)finalRect.Point + (Vector)margin.TopLeft;

        Rectangle finalBounds = new Rectangle(offset, finalRenderSize);

        return new ArrangeResult(measureResult, finalBounds, children, arrangeData);
    }

    /// <summary>
    /// Example: a 100-wide slot with 40-wide ink gives 30 for Center or Stretch, 60 for Right and 0
    /// for Left. Stretch ink wider than the slot is treated as Left (or Top), so it starts at the
    /// slot edge instead of centering off both sides.
    /// </summary>
    private Point ComputeAlignmentOffset(Size clientSize, Size inkSize) {
        double offsetX,
               offsetY;
        HorizontalAlignment horizontalAlignment = HorizontalAlignment;
        VerticalAlignment verticalAlignment = VerticalAlignment;
        if (horizontalAlignment == HorizontalAlignment.Stretch && inkSize.Width > clientSize.Width) {
            horizontalAlignment = HorizontalAlignment.Left;
        }

        if (verticalAlignment == VerticalAlignment.Stretch && inkSize.Height > clientSize.Height) {
            verticalAlignment = VerticalAlignment.Top;
        }

        if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.Stretch) {
            offsetX = (clientSize.Width - inkSize.Width) * 0.5;
        } else if (horizontalAlignment == HorizontalAlignment.Right) {
            offsetX = clientSize.Width - inkSize.Width;
        } else {
            offsetX = 0.0;
        }

        if (verticalAlignment == VerticalAlignment.Center || verticalAlignment == VerticalAlignment.Stretch) {
            offsetY = (clientSize.Height - inkSize.Height) * 0.5;
        } else if (verticalAlignment == VerticalAlignment.Bottom) {
            offsetY = clientSize.Height - inkSize.Height;
        } else {
            offsetY = 0.0;
        }

        return new Point(offsetX, offsetY);
    }

    /// <summary>
    /// Example: available 200x100 and a margin contributing 20x20 give an input of 180x80 before
    /// clamping. If MeasureOverride returns 300x50 with MaxWidth 250, the returned size is 300x50
    /// and the capped size is 250x50, which is clipped. The width then becomes 250+20=270, which
    /// exceeds 200 and is cut to 200.
    /// </summary>
    private MeasureResult MeasureCore(Size availableSize) {
        Size frameworkAvailableSize = Margin.ToSize;
        MinMax minMax = new MinMax(this);
        Size inputSize = availableSize - frameworkAvailableSize;
        inputSize = Size.Max(minMax.MinSize, Size.Min(inputSize, minMax.MaxSize));
        var (switchedControlledSize, children, measureData) = MeasureOverride(inputSize);

        if (Size.IsNaN(switchedControlledSize) || Size.IsInfinity(switchedControlledSize)) {
            throw new InvalidOperationException($"{GetType().Name} returned invalid desiredSize: {switchedControlledSize}");
        }

        // Maximizing with the min size should always be the right thing to do according to the spec
        switchedControlledSize = Size.Max(switchedControlledSize, minMax.MinSize);

        // Storing the value to return at the end of the function.
        Size returnedControlledSize = switchedControlledSize;

        // Capping desired size by Max size.
        switchedControlledSize = Size.Min(switchedControlledSize, minMax.MaxSize);

        // Clipping is flagged when the max cap reduced the size or when the size plus margin
        // exceeds the available space.
        bool isClipped = switchedControlledSize.Width < returnedControlledSize.Width ||
                         switchedControlledSize.Height < returnedControlledSize.Height;

        double rw = switchedControlledSize.Width + frameworkAvailableSize.Width;
        double rh = switchedControlledSize.Height + frameworkAvailableSize.Height;

        if (rw > availableSize.Width) {
            rw = availableSize.Width;
            isClipped = true;
        }

        if (rh > availableSize.Height) {
            rh = availableSize.Height;
            isClipped = true;
        }

        // Negative results, which can come from a negative available size, are floored at 0.
        switchedControlledSize = new Size(Math.Max(0, rw), Math.Max(0, rh));
        return new MeasureResult(this, switchedControlledSize, isClipped,
                                 returnedControlledSize, children, measureData);
    }

    /// <summary>
    /// Effective min and max per axis, derived from the element's Min, Max and explicit size
    /// values.
    /// </summary>
    private readonly struct MinMax {
        internal MinMax(Element e) {
            (MinWidth, MaxWidth) = CalculateMinMax(e.MinWidth, e.MaxWidth, e.Width);
            (MinHeight, MaxHeight) = CalculateMinMax(e.MinHeight, e.MaxHeight, e.Height);
        }

        internal double MaxHeight { get; }

        internal Size MaxSize => new (MaxWidth, MaxHeight);

        internal double MaxWidth { get; }

        internal double MinHeight { get; }

        internal Size MinSize => new (MinWidth, MinHeight);
        
        internal double MinWidth { get; }

        /// <summary>
        /// A negative min becomes 0 and max is never below min. A NaN size means auto, so only the
        /// limits apply: (10, 100, NaN) gives (10, 100). An explicit size pins both values within
        /// the limits: (10, 100, 50) gives (50, 50), and (10, 100, 5) gives (10, 10).
        /// </summary>
        private static (double min, double max) CalculateMinMax(double minSize, double maxSize, double size) {
            minSize = Math.Max(0, minSize);

            if (double.IsNaN(size)) {
                maxSize = Math.Max(maxSize, minSize);
                return (minSize, maxSize);
            }

            maxSize = Math.Max(Math.Min(size, maxSize), minSize);
            minSize = Math.Max(Math.Min(maxSize, size), minSize);
            return (minSize, maxSize);
        }
    }

    /// <summary>
    /// Immutable layout settings shared by every element; the extension methods derive variants
    /// with record with-expressions.
    /// </summary>
    internal sealed record Node(
        Visibility Visibility,
        HorizontalAlignment HorizontalAlignment,
        VerticalAlignment VerticalAlignment,
        double Width,
        double Height,
        double MinWidth,
        double MinHeight,
        double MaxWidth,
        double MaxHeight,
        Thickness Margin,
        LayoutTag? LayoutTag,
        int ZOrder
    ) : IElementNode {
        /// <summary>
        /// Defaults: visible, stretched, auto size (NaN), no minimum, unbounded maximum, zero
        /// margin and z-order 0.
        /// </summary>
        private static readonly Node s_defaultNode = new Node(
            Visibility.Visible,
            HorizontalAlignment.Stretch,
            VerticalAlignment.Stretch,
            double.NaN,
            double.NaN,
            0,
            0,
            double.PositiveInfinity,
            double.PositiveInfinity,
            Thickness.Zero,
            null,
            0
        );

        internal static Node Create() => s_defaultNode;
    }

    /// <summary>
    /// The base version always throws, so WithNode works only on types that override this.
    /// </summary>
    protected internal virtual T CreateInstance<T>(ElementNodeArgument arg) where T : Element {
        throw new InvalidOperationException("Cannot create abstract elements");
    }

    /// <summary>
    /// The base version rethrows wrapped in InvalidOperationException, so by default a failing pass
    /// surfaces as that exception instead of being replaced.
    /// </summary>
    protected virtual Element FallbackReplacementOnError(Exception exception) {
        throw new InvalidOperationException("Element failed", exception);
    }

    /// <summary>
    /// A node that isn't a Node is ignored and the current ElementNode is kept.
    /// </summary>
    protected virtual ElementNodeArgument GetNodesReplacedBy(IElementNode node) => 
        ElementNodeArgument.From(node as Node ?? ElementNode);

    /// <summary>
    /// Argument stack holding only the default node.
    /// </summary>
    internal static ElementNodeArgument DefaultStack { get; } =
        ElementNodeArgument.Empty.Add(Node.Create());

    #region Core API

    public ArrangeResult Arrange(MeasureResult measureResult, Rectangle finalRect) {
        try {
            // Only Collapsed skips arrangement; Hidden elements are still arranged and keep their
            // space.
            if (Visibility == Visibility.Collapsed) {
                return ArrangeResult.CreateEmpty(measureResult);
            }

            return ArrangeCore(measureResult, finalRect);
        } catch (Exception e) {
            // The replacement is measured against the final rectangle's size, because the original
            // MeasureResult belongs to the failed element.
            var replacedElement = FallbackReplacementOnError(e);
            var replacedMeasure = replacedElement.Measure(finalRect.Size);
            return replacedElement.Arrange(replacedMeasure, finalRect);
        }
    }

    public MeasureResult Measure(Size availableSize) {
        try {
            if (Size.IsNaN(availableSize)) {
                throw new ArgumentException("Parameter cannot be NaN", nameof(availableSize));
            }

            if (Visibility == Visibility.Collapsed) {
                return MeasureResult.CreateEmpty(this);
            }

            return MeasureCore(availableSize);
        } catch (Exception e) {
            var replacedViewModel = FallbackReplacementOnError(e);
            // A NaN availableSize ends up here as an ArgumentException, so the replacement is
            // measured with Size.Empty instead.
            return replacedViewModel.Measure(Size.IsNaN(availableSize) ? Size.Empty : availableSize);
        }
    }

    public RenderResult? Render(ArrangeResult arrangeResult, Point offset) {
        try {
            // Both Hidden and Collapsed render nothing; parents drop these nulls through
            // ExceptNulls.
            if (Visibility == Visibility.Collapsed || Visibility == Visibility.Hidden) {
                return null;
            }

            Rectangle bounds = arrangeResult.ActualBounds + offset;
            // Children are offset from the point of the bounds returned by RenderOverride, not
            // from the arranged bounds.
            var (newBounds, renderObject) = RenderOverride(bounds, arrangeResult.Data);

            #pragma warning disable CA1416
            var childArtifacts =
                RenderChildren(arrangeResult, newBounds.Point)
                    .ExceptNulls();

            #pragma warning restore CA1416

            return RenderResult.Create(arrangeResult, bounds, childArtifacts, renderObject);
        } catch (Exception e) {
            // The replacement is measured and arranged into the failed element's actual bounds,
            // then rendered with the same offset.
            var replacedViewModel = FallbackReplacementOnError(e);
            var measureResult = replacedViewModel.Measure(arrangeResult.ActualBounds.Size);
            var arrange = replacedViewModel.Arrange(measureResult, arrangeResult.ActualBounds);
            return replacedViewModel.Render(arrange, offset);
        }
    }

    /// <summary>
    /// An iterator, so each child's Render runs only when the sequence is enumerated.
    /// </summary>
    private static IEnumerable<RenderResult?> RenderChildren(ArrangeResult arrangeResult, Point offset) {
        foreach (var child in arrangeResult.Children) {
            yield return child.Element.Render(child, offset);
        }
    }

    #endregion

    /// <summary>
    /// Builds a sibling element from this element's argument with the node swapped in via
    /// GetNodesReplacedBy and CreateInstance.
    /// </summary>
    public T WithNode<T>(IElementNode node) where T : Element {
        var element = CreateInstance<T>(GetNodesReplacedBy(node));
        return element;
    }
}
