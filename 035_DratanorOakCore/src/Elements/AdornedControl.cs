/*
 * Lays out one child together with an optional adorner element pinned to a spot on each axis of
 * the control's box, optionally pushing the child aside to make room for it. Measure sizes the
 * adorner first against the full space and works out how much it claims on each axis: half its
 * size on an edge position, all of it at Left, Right, Top or Bottom, and none at Center or Middle.
 * That claim is doubled when symmetric, and the child is measured in what remains. Arrange places
 * the adorner from its desired size, then gives the child a rectangle offset and shrunk by the
 * same claim, less the overlap of their facing margins. All settings live in an immutable Node
 * that the extension methods replace one field at a time.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Elements;

using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

public class AdornedControl : Control {
    /// <summary>
    /// Control's default node list with the empty Node appended, so an instance built from it finds
    /// adorner settings when the constructor calls GetNode&lt;Node&gt;.
    /// </summary>
    internal static ElementNodeArgument DefaultStack { get; }

    /// <summary>
    /// DefaultStack is assigned before the shared instance is built because that instance is
    /// constructed from it.
    /// </summary>
    static AdornedControl() {
        DefaultStack = Control.DefaultStack.Add(Node.Create());
        s_defaultInstance = new AdornedControl(DefaultStack);
    }

    /// <summary>
    /// Every call returns the same shared instance; its Node has only get-only properties, and the
    /// With extensions below build new nodes instead of changing it.
    /// </summary>
    public static AdornedControl Create() {
        return s_defaultInstance;
    }

    /// <summary>
    /// The Node found in arg backs every adorner property below; the base receives whatever
    /// GetBaseArgument derives from the same argument.
    /// </summary>
    internal AdornedControl(ElementNodeArgument arg) : base(GetBaseArgument(arg)) {
        AdornedControlNode = arg.GetNode<Node>();
    }

    internal Node AdornedControlNode { get; }
    internal Element Adorner => AdornedControlNode.Adorner;
    internal AdornerHorizontalPosition HorizontalPosition => AdornedControlNode.AdornerHorizontalPosition;
    internal bool PushHorizontal => AdornedControlNode.PushHorizontal;
    internal bool PushSymmetric => AdornedControlNode.PushSymmetric;
    internal bool PushVertical => AdornedControlNode.PushVertical;
    internal AdornerVerticalPosition VerticalPosition => AdornedControlNode.AdornerVerticalPosition;

    /// <summary>
    /// Returns the adorner's x offset inside the control; for an adorner 20 wide in a box 100 wide,
    /// LeftEdge gives -10 (half hangs outside), Left 0, Center 40, Right 80, and the fallback,
    /// which RightEdge reaches, gives 90 so half hangs past the right side.
    /// </summary>
    private double GetAdornerLeft(MeasureResult adorner, Size arrangeSize) {
        if (HorizontalPosition == AdornerHorizontalPosition.LeftEdge) {
            return -adorner.DesiredSize.Width / 2;
        }
        if (HorizontalPosition == AdornerHorizontalPosition.Left) {
            return 0;
        }
        if (HorizontalPosition == AdornerHorizontalPosition.Center) {
            return arrangeSize.Width / 2 - adorner.DesiredSize.Width / 2;
        }
        if (HorizontalPosition == AdornerHorizontalPosition.Right) {
            return arrangeSize.Width - adorner.DesiredSize.Width;
        }
        return arrangeSize.Width - adorner.DesiredSize.Width / 2;
    }

    /// <summary>
    /// Vertical counterpart of GetAdornerLeft: TopEdge, Top, Middle and Bottom are tested in turn,
    /// and BottomEdge falls to the final line, centring the adorner on the bottom border.
    /// </summary>
    private double GetAdornerTop(MeasureResult adorner, Size arrangeSize) {
        if (VerticalPosition == AdornerVerticalPosition.TopEdge) {
            return -adorner.DesiredSize.Height / 2;
        }
        if (VerticalPosition == AdornerVerticalPosition.Top) {
            return 0;
        }
        if (VerticalPosition == AdornerVerticalPosition.Middle) {
            return arrangeSize.Height / 2 - adorner.DesiredSize.Height / 2;
        }
        if (VerticalPosition == AdornerVerticalPosition.Bottom) {
            return arrangeSize.Height - adorner.DesiredSize.Height;
        }
        return arrangeSize.Height - adorner.DesiredSize.Height / 2;
    }

    /// <summary>
    /// Child height is the arrange height minus the vertical claim; for example an adorner 10 high
    /// at Top with a gap of 2, not symmetric, leaves 100 - 8 = 92 in a box 100 high.
    /// </summary>
    private double GetChildHeight(Rectangle adornerRectangle, Size arrangeSize) {
        if (!PushVertical) {
            return arrangeSize.Height;
        }
        double height;
        switch (VerticalPosition) {
            case AdornerVerticalPosition.TopEdge:
            case AdornerVerticalPosition.BottomEdge:
                height = adornerRectangle.Height / 2;
                break;
            case AdornerVerticalPosition.Top:
            case AdornerVerticalPosition.Bottom:
                height = adornerRectangle.Height;
                break;
            // Middle overlaps the child, so nothing is taken even with PushVertical set; unlisted
            // values throw.
            case AdornerVerticalPosition.Middle:
                return arrangeSize.Height;
            default: throw new InvalidOperationException("Unknown adorner position");
        }

        // Subtracting the gap lets the child's and adorner's facing margins share the same space
        // instead of both being applied.
        height -= GetVerticalGap();
        // When symmetric the same strip is also taken from the far side, matching the offset
        // GetChildTop gives for Bottom positions, so the child stays centred.
        height = (PushSymmetric ? 2 : 1) * height;
        return arrangeSize.Height - height;
    }

    /// <summary>
    /// On the left positions the child starts past the adorner (its full width, or half for
    /// LeftEdge) minus the gap; on the right positions it only moves when symmetric, to leave a
    /// matching strip on the left; Center never moves it.
    /// </summary>
    private double GetChildLeft(Rectangle adornerRectangle, Size arrangeSize) {
        if (!PushHorizontal) {
            return 0;
        }
        var gap = GetHorizontalGap();
        switch (HorizontalPosition) {
            case AdornerHorizontalPosition.LeftEdge: return adornerRectangle.Width / 2 - gap;
            case AdornerHorizontalPosition.Left: return adornerRectangle.Width - gap;
            case AdornerHorizontalPosition.Center: return 0;
            case AdornerHorizontalPosition.Right: return PushSymmetric ? adornerRectangle.Width - gap : 0;
            case AdornerHorizontalPosition.RightEdge: return PushSymmetric ? adornerRectangle.Width / 2 - gap : 0;
            default: throw new InvalidOperationException("Unknown adorner position");
        }
    }

    /// <summary>
    /// Same rules as GetChildLeft on the vertical axis, with Top and TopEdge pushing down and
    /// Bottom positions moving the child only when symmetric.
    /// </summary>
    private double GetChildTop(Rectangle adornerRectangle, Size arrangeSize) {
        if (!PushVertical) {
            return 0;
        }
        var gap = GetVerticalGap();
        switch (VerticalPosition) {
            case AdornerVerticalPosition.TopEdge: return adornerRectangle.Height / 2 - gap;
            case AdornerVerticalPosition.Top: return adornerRectangle.Height - gap;
            case AdornerVerticalPosition.Middle: return 0;
            case AdornerVerticalPosition.Bottom: return PushSymmetric ? adornerRectangle.Height - gap : 0;
            case AdornerVerticalPosition.BottomEdge: return PushSymmetric ? adornerRectangle.Height / 2 - gap : 0;
            default: throw new InvalidOperationException("Unknown adorner position");
        }
    }

    /// <summary>
    /// With the default settings (Left, PushHorizontal on) an adorner 20 wide with a gap of 4
    /// leaves a child 100 - 16 = 84 wide, and GetChildLeft starts it at x 16.
    /// </summary>
    private double GetChildWidth(Rectangle adornerRectangle, Size arrangeSize) {
        if (!PushHorizontal) {
            return arrangeSize.Width;
        }
        double width;
        switch (HorizontalPosition) {
            case AdornerHorizontalPosition.LeftEdge:
            case AdornerHorizontalPosition.RightEdge:
                width = adornerRectangle.Width / 2;
                break;
            case AdornerHorizontalPosition.Left:
            case AdornerHorizontalPosition.Right:
                width = adornerRectangle.Width;
                break;
            case AdornerHorizontalPosition.Center:
                return arrangeSize.Width;
            default: throw new InvalidOperationException("Unknown adorner position");
        }

        width -= GetHorizontalGap();
        width = (PushSymmetric ? 2 : 1) * width;
        return arrangeSize.Width - width;
    }

    /// <summary>
    /// The gap is the smaller of the two margins facing each other: for an adorner on the left, the
    /// child's left margin and the adorner's right margin. It is zero without an adorner or a
    /// child, and at Center.
    /// </summary>
    private double GetHorizontalGap() {
        if (Adorner is null || Child is null) {
            return 0;
        }
        switch (HorizontalPosition) {
            case AdornerHorizontalPosition.LeftEdge:
            case AdornerHorizontalPosition.Left:
                return Math.Min(Child.Margin.Left, Adorner.Margin.Right);
            case AdornerHorizontalPosition.Right:
            case AdornerHorizontalPosition.RightEdge:
                return Math.Min(Child.Margin.Right, Adorner.Margin.Left);
            case AdornerHorizontalPosition.Center:
                return 0;
            default: throw new InvalidOperationException("Unknown adorner position");
        }
    }

    /// <summary>
    /// An adorner above pairs the child's top margin with the adorner's bottom margin; one below
    /// pairs the child's bottom margin with the adorner's top margin.
    /// </summary>
    private double GetVerticalGap() {
        if (Adorner is null || Child is null) {
            return 0;
        }
        switch (VerticalPosition) {
            case AdornerVerticalPosition.TopEdge:
            case AdornerVerticalPosition.Top:
                return Math.Min(Child.Margin.Top, Adorner.Margin.Bottom);
            case AdornerVerticalPosition.Bottom:
            case AdornerVerticalPosition.BottomEdge:
                return Math.Min(Child.Margin.Bottom, Adorner.Margin.Top);
            case AdornerVerticalPosition.Middle:
                return 0;
            default: throw new InvalidOperationException("Unknown adorner position");
        }
    }

    private bool OnEdge(AdornerHorizontalPosition position)
        => position == AdornerHorizontalPosition.LeftEdge || position == AdornerHorizontalPosition.RightEdge;

    private static bool OnEdge(AdornerVerticalPosition position)
        => position == AdornerVerticalPosition.TopEdge || position == AdornerVerticalPosition.BottomEdge;

    /// <summary>
    /// The adorner is arranged first because the child's rectangle is computed from the adorner
    /// rectangle; the control always reports the full arrangeSize.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(
        MeasureResult measureResult, Size arrangeSize) {
        var _arrangeResults = ImmutableArray.Create<ArrangeResult>();
        Rectangle adornerRectangle = default;
        ArrangeResult? _adornerArrangeResult = null;
        ArrangeResult? _childArrangeResult = null;
        if (Adorner is not null) {
            // MeasureOverride stores the child result before the adorner result, so the adorner
            // sits at index 1 when there is a child and at 0 otherwise.
            var adorner = measureResult.Children[Child is null ? 0 : 1];
            var adornerLeft = GetAdornerLeft(adorner, arrangeSize);
            var adornerTop = GetAdornerTop(adorner, arrangeSize);
            adornerRectangle = new Rectangle(new(adornerLeft, adornerTop), adorner.DesiredSize);
            _adornerArrangeResult = Adorner.Arrange(adorner, adornerRectangle);
        }
        // Without an adorner, adornerRectangle keeps its default value and both gap helpers return
        // zero.
        if (Child is not null) {
            var child = measureResult.Children[0];
            var childLeft = GetChildLeft(adornerRectangle, arrangeSize);
            var childTop = GetChildTop(adornerRectangle, arrangeSize);
            var childWidth = GetChildWidth(adornerRectangle, arrangeSize);
            var childHeight = GetChildHeight(adornerRectangle, arrangeSize);
            var childRectangle = new Rectangle(new(childLeft, childTop), new Size(childWidth, childHeight));
            _childArrangeResult = Child.Arrange(child, childRectangle);
        }
        // Results are collected child first, then adorner, the same order MeasureOverride uses.
        if (_childArrangeResult is not null) {
            _arrangeResults = _arrangeResults.Add(_childArrangeResult);
        }
        if (_adornerArrangeResult is not null) {
            _arrangeResults = _arrangeResults.Add(_adornerArrangeResult);
        }
        return (arrangeSize, _arrangeResults, null);
    }

    /// <summary>
    /// Builds an AdornedControl from a node argument and casts it to the requested type.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new AdornedControl(arg);

    /// <summary>
    /// A replacing Node becomes this control's adorner settings; any other node type keeps the
    /// current AdornedControlNode.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        => base.GetNodesReplacedBy(node).Add(node as Node ?? AdornedControlNode);

    /// <summary>
    /// The adorner is measured against the whole available size, not a reduced one, because the
    /// child's room depends on the adorner's desired size.
    /// </summary>
    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(
        Size availableSize) {
        double addedWidth = 0, addedHeight = 0;
        Size childSize = default;
        var _measureResults = ImmutableArray.Create<MeasureResult>();
        MeasureResult? _childMeasureResult = null;
        MeasureResult? _adornerMeasureResult = null;
        if (Adorner is not null) {
            var horizontalPosition = HorizontalPosition;
            var verticalPosition = VerticalPosition;
            _adornerMeasureResult = Adorner.Measure(availableSize);
            var adornerWidth = _adornerMeasureResult.DesiredSize.Width;
            if (PushHorizontal) {
                // Center adds nothing, an edge position adds half the adorner width because the
                // other half hangs outside, and Left or Right adds the full width.
                addedWidth = horizontalPosition == AdornerHorizontalPosition.Center ? 0
                    : OnEdge(horizontalPosition) ? adornerWidth / 2 : adornerWidth;
            }
            var adornerHeight = _adornerMeasureResult.DesiredSize.Height;
            if (PushVertical) {
                addedHeight = verticalPosition == AdornerVerticalPosition.Middle ? 0
                    : OnEdge(verticalPosition) ? adornerHeight / 2 : adornerHeight;
            }
        }
        var add = new Size(addedWidth, addedHeight);
        // Example: an adorner 20 wide at Left, symmetric, with 100 available, gives add 40; the
        // child is measured at 60, and a child wanting 50 makes the control report 90.
        if (PushSymmetric) add = add * 2;
        if (Child is not null) {
            // Bounded below by Size.Empty for when the adorner claims more than is available;
            // margin gaps are not subtracted here, only during arrange.
            var targetSize = Size.Max(availableSize - add, Size.Empty);
            _childMeasureResult = Child.Measure(targetSize);
            childSize = _childMeasureResult.DesiredSize;
        }
        if (_childMeasureResult is not null) {
            _measureResults = _measureResults.Add(_childMeasureResult);
        }
        if (_adornerMeasureResult is not null) {
            _measureResults = _measureResults.Add(_adornerMeasureResult);
        }
        // Desired size is the child's size plus the reserved strips; with no child, childSize
        // stays default and only the strips are added to it.
        return (childSize + add, _measureResults, null);
    }

    private static readonly AdornedControl s_defaultInstance;

    /// <summary>
    /// Holds all adorner settings; each With method copies every field and changes exactly one.
    /// </summary>
    internal sealed class Node : IElementNode {
        internal static Node Create() => s_empty;

        public AdornerHorizontalPosition AdornerHorizontalPosition { get; }
        internal Element? Adorner { get; }
        public AdornerVerticalPosition AdornerVerticalPosition { get; }
        public bool PushHorizontal { get; }
        public bool PushSymmetric { get; }
        public bool PushVertical { get; }

        internal Node WithAdorner(Element adorner) => new(adorner, AdornerVerticalPosition, AdornerHorizontalPosition, PushVertical, PushHorizontal, PushSymmetric);

        internal Node WithHorizontalPosition(AdornerHorizontalPosition adornerHorizontalPosition) => new(Adorner, AdornerVerticalPosition, adornerHorizontalPosition, PushVertical, PushHorizontal, PushSymmetric);

        internal Node WithPushHorizontal(bool pushHorizontal) => new(Adorner, AdornerVerticalPosition, AdornerHorizontalPosition, PushVertical, pushHorizontal, PushSymmetric);
        internal Node WithPushSymmetric(bool pushSymmetric) => new(Adorner, AdornerVerticalPosition, AdornerHorizontalPosition, PushVertical, PushHorizontal, pushSymmetric);
        internal Node WithPushVertical(bool pushVertical) => new(Adorner, AdornerVerticalPosition, AdornerHorizontalPosition, pushVertical, PushHorizontal, PushSymmetric);

        internal Node WithVerticalPosition(AdornerVerticalPosition adornerVerticalPosition) => new(Adorner, adornerVerticalPosition, AdornerHorizontalPosition, PushVertical, PushHorizontal, PushSymmetric);

        private Node(Element? adorner,
            AdornerVerticalPosition adornerVerticalPosition,
            AdornerHorizontalPosition adornerHorizontalPosition,
            bool pushVertical,
            bool pushHorizontal,
            bool pushSymmetric)
        {
            Adorner = adorner;
            AdornerVerticalPosition = adornerVerticalPosition;
            AdornerHorizontalPosition = adornerHorizontalPosition;
            PushVertical = pushVertical;
            PushHorizontal = pushHorizontal;
            PushSymmetric = pushSymmetric;
        }

        /// <summary>
        /// Defaults: no adorner, Middle vertically, Left horizontally, PushHorizontal on and the
        /// other push flags off, so an added adorner sits at the left and moves the child right.
        /// </summary>
        private static readonly Node s_empty =
            new(null, AdornerVerticalPosition.Middle, AdornerHorizontalPosition.Left, false, true, false);
    }
}

/// <summary>
/// Fluent setters for AdornedControl and its subclasses: each builds a changed Node and hands it to
/// WithNode, returning the caller's own type.
/// </summary>
public static class AdornedControlExtensions {
    public static T WithAdorner<T>(this T self, Element child) where T : AdornedControl => self.WithNode<T>(self.AdornedControlNode.WithAdorner(child));

    public static T WithHorizontalPosition<T>(this T self, AdornerHorizontalPosition adornerHorizontalPosition) where T : AdornedControl => self.WithNode<T>(self.AdornedControlNode.WithHorizontalPosition(adornerHorizontalPosition));

    public static T WithPushHorizontal<T>(this T self, bool pushHorizontal) where T : AdornedControl => self.WithNode<T>(self.AdornedControlNode.WithPushHorizontal(pushHorizontal));

    public static T WithPushSymmetric<T>(this T self, bool pushSymmetric) where T : AdornedControl => self.WithNode<T>(self.AdornedControlNode.WithPushSymmetric(pushSymmetric));

    public static T WithPushVertical<T>(this T self, bool pushVertical) where T : AdornedControl => self.WithNode<T>(self.AdornedControlNode.WithPushVertical(pushVertical));

    public static T WithVerticalPosition<T>(this T self, AdornerVerticalPosition adornerVerticalPosition) where T : AdornedControl => self.WithNode<T>(self.AdornedControlNode.WithVerticalPosition(adornerVerticalPosition));
}
