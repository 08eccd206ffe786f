using Dratanor.Elements.Results;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Elements.Panels;

/// <summary>
/// The <see cref="WrapPanel"/> panel positions child elements in sequential position from left to right or top to
/// bottom, breaking content to the next line at the edge of the containing box.
/// Subsequent ordering is based upon Orientation.
/// </summary>
/// <remarks>
/// The <see cref="WrapPanel"/> does not clip children as a result of overflow, and arranging children with an size
/// larger than the available size is possible if the desired size of one of the children in the panel is larger than
/// the available size. Consider using a UI container that supports scrolling when using a <see cref="WrapPanel" /> that
/// contains UI elements.
/// </remarks>
public class WrapPanel : Panel
{
    /// <summary>
    /// Gets the height given to every item, or NaN to use the desired height of each child.
    /// </summary>
    public double ItemHeight => WrapPanelNode.ItemHeight;

    /// <summary>
    /// Gets the width given to every item, or NaN to use the desired width of each child.
    /// </summary>
    public double ItemWidth => WrapPanelNode.ItemWidth;

    /// <summary>
    /// Gets how each line is aligned along the flow direction, or null to align it at the start.
    /// </summary>
    public LineAlignment? LineAlignment => WrapPanelNode.LineAlignment;

    /// <summary>
    /// Gets the flow direction of the children, or null to choose it from the available size.
    /// </summary>
    public Orientation? Orientation => WrapPanelNode.Orientation;

    /// <summary>
    /// Every call returns the same shared default instance; changes go through WithNode, which
    /// builds a new instance.
    /// </summary>
    public static WrapPanel Create() => s_defaultInstance;

    internal static ElementNodeArgument DefaultStack { get; } = Panel.DefaultStack.Add(Node.Create());

    private static readonly WrapPanel s_defaultInstance = new(DefaultStack);

    internal WrapPanel(ElementNodeArgument arg)
        : base(GetBaseArgument(arg))
    {
        WrapPanelNode = arg.GetNode<Node>();
    }

    internal Node WrapPanelNode { get; }

    /// <summary>
    /// Arranges a single line of children and returns the results, starting at the u-position
    /// <paramref name="startU"/> of the line at v-position <paramref name="v"/>.
    /// </summary>
    private IEnumerable<ArrangeResult> ArrangeLine(
        Orientation orientation,
        MeasureResult measureResult,
        double v,
        double lineV,
        int start,
        int end,
        bool useItemU,
        double itemU,
        double startU)
    {
        double u = startU;
        bool isHorizontal = orientation == Dratanor.Elements.Primitives.Orientation.Horizontal;

        for (int i = start; i < end; ++i)
        {
            var child = measureResult.Children[i];
            var sz = new UVSize(orientation, child.DesiredSize.Width, child.DesiredSize.Height);

            // With a fixed item size along the flow each slot gets that size; otherwise the
            // child's desired size. The cross size is always the full line thickness.
            double layoutSlotU = useItemU ? itemU : sz.U;
            Rectangle rc = new Rectangle(
                                isHorizontal ? u : v,
                                isHorizontal ? v : u,
                                isHorizontal ? layoutSlotU : lineV,
                                isHorizontal ? lineV : layoutSlotU);
            // The results are produced lazily and created when the caller enumerates them.
            yield return child.Element.Arrange(child, rc);

            u += layoutSlotU;
        }
    }

    /// <summary>
    /// Returns the orientation set on the panel. When none is set, the orientation is horizontal if the
    /// given size is at least three times as wide as it is high, otherwise vertical.
    /// </summary>
    private Orientation AutomaticOrientation(Size size) =>
        WrapPanelNode.Orientation ??
        (size.Width >= (size.Height * 3d) ?
        Dratanor.Elements.Primitives.Orientation.Horizontal : Dratanor.Elements.Primitives.Orientation.Vertical);

    /// <summary>
    /// Offset of a line within the panel along the flow. An overfull line starts at 0. Example: 100
    /// available, 70 used, Center gives 15 and Bottom gives 30.
    /// </summary>
    private static double ComputeStartU(LineAlignment? lineAlignment, double availableU, double lineTotalU)
    {
        double diff = availableU - lineTotalU;
        if (diff <= 0)
        {
            return 0;
        }

        return lineAlignment switch
        {
            Dratanor.Elements.Primitives.LineAlignment.Center => diff / 2d,
            Dratanor.Elements.Primitives.LineAlignment.Bottom => diff,
            _ => 0,
        };
    }

    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
    {
        // The arrange size can choose a different orientation from the measure size when none is
        // set.
        var orientation = AutomaticOrientation(arrangeSize);

        int firstInLine = 0;
        double itemWidth = ItemWidth;
        double itemHeight = ItemHeight;
        double v = 0.0;
        // A fixed item size along the flow applies only when it is set for the flow axis.
        double itemU = (orientation == Dratanor.Elements.Primitives.Orientation.Horizontal ? itemWidth : itemHeight);
        var curLineSize = new UVSize(orientation);
        var panelSize = new UVSize(orientation, arrangeSize.Width, arrangeSize.Height);
        bool useItemU = (orientation == Dratanor.Elements.Primitives.Orientation.Horizontal ? !double.IsNaN(itemWidth) : !double.IsNaN(itemHeight));

        var arrangedChildren = new List<ArrangeResult>();

        for (int i = 0; i < measureResult.Children.Length; ++i)
        {
            var childResult = measureResult.Children[i];
            var sz = new UVSize(orientation,
                                !double.IsNaN(itemWidth) ? itemWidth : childResult.DesiredSize.Width,
                                !double.IsNaN(itemHeight) ? itemHeight : childResult.DesiredSize.Height);

            // The current line is closed once adding this child would exceed the panel length.
            if ((curLineSize.U + sz.U).GreaterThan(panelSize.U)) //Need a new line
            {
                double startU = ComputeStartU(LineAlignment, panelSize.U, curLineSize.U);

                // Arranges the closed line, from firstInLine up to but not including i.
                var singleLine = ArrangeLine(orientation, measureResult, v, curLineSize.V, firstInLine, i, useItemU, itemU, startU);
                arrangedChildren.AddRange(singleLine);

                v += curLineSize.V;
                curLineSize = sz;
                firstInLine = i;

                // An oversize child gets its own line, and the next line starts after it.
                if (sz.U.GreaterThan(panelSize.U)) //The element is wider then the constraint - give it a separate line                    
                {
                    startU = ComputeStartU(LineAlignment, panelSize.U, sz.U);
                    singleLine = ArrangeLine(orientation, measureResult, v, sz.V, i, i + 1, useItemU, itemU, startU);
                    arrangedChildren.AddRange(singleLine);
                    v += sz.V;
                    curLineSize = new UVSize(orientation);
                    firstInLine = i + 1;
                }
            }
            else //Continue to accumulate a line
            {
                // The line length is the sum of slots; its thickness is the thickest child.
                curLineSize.U += sz.U;
                curLineSize.V = Math.Max(sz.V, curLineSize.V);
            }
        }

        //Arrange the last line, if any
        if (firstInLine < measureResult.Children.Length)
        {
            double startU = ComputeStartU(LineAlignment, panelSize.U, curLineSize.U);
            var lastLine = ArrangeLine(orientation, measureResult, v, curLineSize.V, firstInLine, measureResult.Children.Length, useItemU, itemU, startU);
            arrangedChildren.AddRange(lastLine);
        }

        return (arrangeSize, arrangedChildren.ToImmutableArray(), tag: null);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new WrapPanel(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node)
        .Add(node as Node ?? WrapPanelNode);

    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        var children = ImmutableArray.CreateBuilder<MeasureResult>(Children.Length);
        var orientation = AutomaticOrientation(availableSize);
        var curLineSize = new UVSize(orientation);
        var panelSize = new UVSize(orientation);
        var uvConstraint = new UVSize(orientation, availableSize.Width, availableSize.Height);
        double itemWidth = ItemWidth;
        double itemHeight = ItemHeight;
        bool itemWidthSet = !double.IsNaN(itemWidth);
        bool itemHeightSet = !double.IsNaN(itemHeight);
        // Fixed item sizes constrain the children; otherwise each child is measured against the
        // full available size.
        Size childConstraint = new(itemWidthSet ? itemWidth : availableSize.Width,
                           itemHeightSet ? itemHeight : availableSize.Height);
        foreach (var child in Children)
        {
            var childResult = child.Measure(childConstraint);
            children.Add(childResult);
            var sz = new UVSize(orientation,
                                itemWidthSet ? itemWidth : childResult.DesiredSize.Width,
                                itemHeightSet ? itemHeight : childResult.DesiredSize.Height);

            //Switch to next line if this one is too big
            if ((curLineSize.U + sz.U).GreaterThan(uvConstraint.U))
            {
                panelSize.U = Math.Max(curLineSize.U, panelSize.U);
                panelSize.V += curLineSize.V;
                curLineSize = sz;

                // An oversize child is counted as a line of its own and leaves the current line
                // empty.
                if (sz.U.GreaterThan(uvConstraint.U))
                {
                    panelSize.U = Math.Max(sz.U, panelSize.U);
                    panelSize.V += sz.V;
                    curLineSize = new UVSize(orientation);
                }
            }
            else //Continue to accumulate a line
            {
                curLineSize.U += sz.U;
                curLineSize.V = Math.Max(sz.V, curLineSize.V);
            }
        }

        //The last line size, if any needs to be added
        panelSize.U = Math.Max(curLineSize.U, panelSize.U);
        panelSize.V += curLineSize.V;

        // UV is turned back into width and height for the orientation.
        var size = new Size(panelSize.Width, panelSize.Height);
        return (size, children.ToImmutable(), null);
    }

    /// <summary>
    /// Builds a fresh node, so the orientation and item sizes go back to their defaults (unset and
    /// NaN).
    /// </summary>
    public WrapPanel WithLineAlignment(LineAlignment lineAlignment) =>
        this.WithNode(Node.Create(lineAlignment));

    /// <summary>
    /// Private helper structure for layout.
    /// </summary>
    private struct UVSize
    {
        private readonly Orientation _orientation;
        internal double U, V;

        internal UVSize(Orientation orientation)
        {
            U = V = 0d;
            _orientation = orientation;
        }

        internal UVSize(Orientation orientation, double width, double height)
        {
            U = V = 0d;
            _orientation = orientation;
            Width = width;
            Height = height;
        }

        internal double Height
        {
            get { return (_orientation == Dratanor.Elements.Primitives.Orientation.Horizontal ? V : U); }
            set { if (_orientation == Dratanor.Elements.Primitives.Orientation.Horizontal) V = value; else U = value; }
        }

        internal double Width
        {
            get { return (_orientation == Dratanor.Elements.Primitives.Orientation.Horizontal ? U : V); }
            set { if (_orientation == Dratanor.Elements.Primitives.Orientation.Horizontal) U = value; else V = value; }
        }
    }

    internal sealed class Node : IElementNode
    {
        internal static Node Create() => new(null, double.NaN, double.NaN, null);

        internal static Node Create(LineAlignment lineAlignment) => new(null, double.NaN, double.NaN, lineAlignment);

        private Node(Orientation? orientation, double itemWidth, double itemHeight, LineAlignment? lineAlignment)
        {
            Orientation = orientation;
            ItemWidth = itemWidth;
            ItemHeight = itemHeight;
            LineAlignment = lineAlignment;
        }

        public double ItemHeight { get; }
        public double ItemWidth { get; }
        public LineAlignment? LineAlignment { get; }
        public Orientation? Orientation { get; }
    }
}
