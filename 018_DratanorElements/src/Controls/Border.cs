/*
 * Border lays out and paints a single optional child inside a border band and an inner padding,
 * with both insets stored on an immutable Border.Node that travels in the element's node argument.
 * Measuring adds the summed border and padding to the child's desired size, arranging hands the
 * child the area left after both insets, and rendering emits rectangle or line artifacts for the
 * border and background. The extension methods never mutate a Border; each builds a changed node
 * and goes through WithNode, which relies on GetNodesReplacedBy and CreateInstance to produce a
 * new Border.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Extensions;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;
using Thickness = Dratanor.Elements.Primitives.Thickness;

namespace Dratanor.Elements.Controls;

public class Border : Control
{
    /// <summary>
    /// Immutable holder of the Border's settings; every With method returns a new Node that copies
    /// the other three values.
    /// </summary>
    internal class Node : IElementNode
    {
        /// <summary>
        /// Shared default with zero insets and transparent colors; Create hands out this same
        /// instance on every call.
        /// </summary>
        static readonly Node s_default = new Node(Thickness.Zero, Colors.Transparent, Colors.Transparent, Thickness.Zero);

        internal static Node Create() => s_default;

        public Node(Thickness padding, Color background, Color borderColor, Thickness borderThickness)
        {
            // Both thicknesses are passed through RestrictMinimumValues(0d) before being stored,
            // so the layout and render math works on the restricted values rather than on the raw
            // arguments.
            Padding = padding.RestrictMinimumValues(0d);
            BorderThickness = borderThickness.RestrictMinimumValues(0d);
            Background = background;
            BorderColor = borderColor;
        }

        public Color Background { get; }

        public Color BorderColor { get; }

        public Thickness BorderThickness { get; }

        public Thickness Padding { get; }

        internal Node WithBackground(Color backgroundColor)               => new(Padding, backgroundColor, BorderColor, BorderThickness);
        internal Node WithBorderColor(Color borderColor)                  => new(Padding, Background, borderColor, BorderThickness);
        internal Node WithBorderThickness(Thickness thickness) => new(Padding, Background, BorderColor, thickness);
        internal Node WithPadding(Thickness padding)            => new(padding, Background, BorderColor, BorderThickness);
    }


    public Color Background => BorderNode.Background;

    public Color BorderColor => BorderNode.BorderColor;

    internal Node BorderNode { get; }

    public Thickness BorderThickness => BorderNode.BorderThickness;

    public static ElementNodeArgument DefaultStack { get; }

    public Thickness Padding => BorderNode.Padding;

    public Border(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg)) => BorderNode = arg.GetNode<Node>();

    /// <summary>
    /// DefaultStack must be assigned before the default instance is built, because the constructor
    /// reads its Border.Node from that argument.
    /// </summary>
    static Border() 
    {
        DefaultStack = Control.DefaultStack.Add(Node.Create());
        s_defaultInstance = new Border(DefaultStack);
    }

    private static Border s_defaultInstance;

    /// <summary>
    /// Returns the one shared default Border rather than a new object on each call.
    /// </summary>
    public static Border Create() => s_defaultInstance;

    /// <summary>
    /// Folds a thickness into horizontal and vertical totals, e.g. left 2, right 2, top 1, bottom 1
    /// gives 4 by 2.
    /// </summary>
    private Library.Geometry.Size HelperCollapseThickness(Thickness th) => new(th.Left + th.Right, th.Top + th.Bottom);

    protected override (Library.Geometry.Size, ImmutableArray<ArrangeResult>, object) ArrangeOverride(MeasureResult measureResult, Library.Geometry.Size arrangeSize)
    {
        var result       = new Rectangle(arrangeSize).AddPadding(BorderThickness);
        var arrangeChild = ImmutableArray<ArrangeResult>.Empty;

        // Children[0] exists only because MeasureOverride records exactly one child result
        // whenever Child is set.
        if (Child != null)
        {
            // The child's area is the arrange rectangle inset first by the border, then by the
            // padding.
            var padded = result.AddPadding(Padding);
            var msr    = measureResult.Children[0];

            arrangeChild = ImmutableArray.Create(Child.Arrange(msr, padded));
        }

        // The Border always reports the full arrangeSize as its own size, whatever the child ends
        // up using.
        return (arrangeSize, arrangeChild, null);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T) (object) new Border(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) 
        => base.GetNodesReplacedBy(node).Add(node as Node ?? BorderNode);

    protected override (Library.Geometry.Size, ImmutableArray<MeasureResult>, object) MeasureOverride(Library.Geometry.Size availableSize)
    {
        var bt = HelperCollapseThickness(BorderThickness);
        var bp = HelperCollapseThickness(Padding);
        var sb = new Library.Geometry.Size(bt.Width + bp.Width, bt.Height + bp.Height);

        if (Child != null)
        {
            // The child is offered what remains after border and padding, clamped at zero. With
            // border and padding totals of 10 by 8, an available 100 by 50 offers the child 90 by
            // 42, while 5 by 5 offers 0 by 0.
            var suggested = new Library.Geometry.Size(
                Math.Max(0d, availableSize.Width - sb.Width),
                Math.Max(0d, availableSize.Height - sb.Height));
            var dChild   = Child.Measure(suggested);
            var dcs      = dChild.DesiredSize;
            // The insets are added back, so a child wanting 40 by 20 makes the Border want 50 by
            // 28.
            var desired  = new Library.Geometry.Size(dcs.Width + sb.Width, dcs.Height + sb.Height);

            return (desired, ImmutableArray.Create(dChild), null);
        }

        return (sb, ImmutableArray<MeasureResult>.Empty, null);
    }

    protected override IEnumerable<IRenderArtifact> RenderControl(Library.Geometry.Rectangle bounds, object data)
    {
        // With no border, one rectangle with a transparent zero-width pen paints the background,
        // even when the background itself is transparent.
        if (BorderThickness.IsZero)
        {
            yield return new RectangleArtifact(
                bounds, ZOrder, new SolidColorBrush(Background), Pen.Create(Colors.Transparent, 0), null);

            yield break;
        }

        if (BorderThickness.IsUniform)
        {
            // A uniform border is drawn as the stroke of a single rectangle inset by half the
            // width, so the centred stroke stays inside bounds. For example, w 4 on 0,0,100,50
            // gives 2,2,96,46, and the stroke covers 0 to 4 and 96 to 100.
            var w    = BorderThickness.Left;
            var off  = w * 0.5;
            var rect = new Library.Geometry.Rectangle(
                bounds.X + off, bounds.Y + off, bounds.Width - w, bounds.Height - w);
            
            yield return new RectangleArtifact(
                rect, ZOrder, new SolidColorBrush(Background), Pen.Create(BorderColor, w), null);

            yield break;
        }

        // For unequal sides, each non-zero side becomes its own flat-capped line, and all of them
        // are skipped when the border color is fully transparent. Each line is shifted inward by
        // half its width so that its stroke fills that side's band, and adjacent lines overlap at
        // the corners.
        if (BorderColor.A > 0)
        {
            var line = Line.Solid;
            var cap  = LineCap.Flat;

            if (BorderThickness.Left > 0d && bounds.Height > 0d)
            {
                var w   = BorderThickness.Left;
                var off = w * 0.5;
                var s   = new Point(bounds.Left + off, bounds.Top);
                var e   = new Point(bounds.Left + off, bounds.Bottom);
                
                yield return new LineArtifact(s, e, ZOrder, line, w, BorderColor, cap, cap, null);
            }

            if (BorderThickness.Top > 0d && bounds.Width > 0d)
            {
                var w   = BorderThickness.Top;
                var off = w * 0.5;
                var s   = new Point(bounds.Left, bounds.Top + off);
                var e   = new Point(bounds.Right, bounds.Top + off);
                
                yield return new LineArtifact(s, e, ZOrder, line, w, BorderColor, cap, cap, null);
            }

            if (BorderThickness.Right > 0d && bounds.Height > 0d)
            {
                var w   = BorderThickness.Right;
                var off = w * 0.5;
                var s   = new Point(bounds.Right - off, bounds.Top);
                var e   = new Point(bounds.Right - off, bounds.Bottom);
                
                yield return new LineArtifact(s, e, ZOrder, line, w, BorderColor, cap, cap, null);
            }

            if (BorderThickness.Bottom > 0d && bounds.Width > 0d)
            {
                var w   = BorderThickness.Bottom;
                var off = w * 0.5;
                var s   = new Point(bounds.Left, bounds.Bottom - off);
                var e   = new Point(bounds.Right, bounds.Bottom - off);
                
                yield return new LineArtifact(s, e, ZOrder, line, w, BorderColor, cap, cap, null);
            }
        }

        // The background is emitted after the border lines at the same ZOrder and only fills the
        // area inside the border, which is skipped when that area has no positive width or height.
        if (Background.A > 0)
        {
            var rect = bounds.AddPadding(BorderThickness);

            if (rect.Width > 0d && rect.Height > 0d) 
            {
                yield return new RectangleArtifact(
                    rect, ZOrder, new SolidColorBrush(Background), Pen.Create(Colors.Transparent, 0), null);
            }
        }
    }
}

/// <summary>
/// Each method swaps in a changed Border.Node and returns the result of WithNode as the same Border
/// subtype.
/// </summary>
public static class BorderExtensions
{
    public static T WithBackground<T>(this T self, Color color) where T : Border
        => self.WithNode(self.BorderNode.WithBackground(color));

    public static T WithBorderColor<T>(this T self, Color color) where T : Border
        => self.WithNode(self.BorderNode.WithBorderColor(color));

    public static T WithBorderThickness<T>(this T self, Thickness thickness) where T : Border
        => self.WithNode(self.BorderNode.WithBorderThickness(thickness));

    public static T WithPadding<T>(this T self, Thickness padding) where T : Border
        => self.WithNode(self.BorderNode.WithPadding(padding));
}
