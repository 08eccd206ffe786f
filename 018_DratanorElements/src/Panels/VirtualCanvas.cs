/*
 * Lays out anchored-canvas children on a virtual Cartesian plane. Children tagged with
 * VirtualCanvasLayoutTag have their virtual position and size scaled from the plane into the
 * arranged size, mirrored on any axis that runs max to min. Arrange takes each child's canvas
 * position, replaces it with virtual coordinates where given, then shifts it by the anchor point.
 * The plane is held in an immutable Node inside the element's node stack. WithRenderSpace swaps
 * that node to produce a new canvas.
 */
using Dratanor.Elements.Modules;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Elements.Panels;

public class VirtualCanvas : AnchoredCanvas
{
    public static VirtualCanvas Create(CartesianPlane renderSpace) => new(DefaultStack(renderSpace));

    /// <summary>
    /// Appends the render-space node to the anchored canvas stack; the constructor later finds it
    /// by type with GetNode.
    /// </summary>
    protected internal static ElementNodeArgument DefaultStack(CartesianPlane renderSpace) =>
        AnchoredCanvas.DefaultStack
            .Add(Node.Create(renderSpace));

    protected internal VirtualCanvas(ElementNodeArgument arg)
        : base(GetBaseArgument(arg))
    {
        VirtualCanvasNode = arg.GetNode<Node>();
    }

    public CartesianPlane RenderSpace => VirtualCanvasNode.RenderSpace;

    internal Node VirtualCanvasNode { get; }

    /// <summary>
    /// Children without a VirtualCanvasLayoutTag keep their canvas position and desired size. For
    /// tagged children, each NaN virtual value leaves the matching canvas value in place.
    /// </summary>
    private Rectangle CalculateVirtualCanvasPosition(Size arrangeSize, Element child, Point position, Size desiredSize, CartesianPlane renderSpace)
    {
        double left = position.X;
        double top = position.Y;
        double width = desiredSize.Width;
        double height = desiredSize.Height;
        if (child.LayoutTag is not VirtualCanvasLayoutTag vTags)
        {
            return new(left, top, width, height);
        }

        // Scale is output units per virtual unit: width 200 over a distance of 10 gives 20. A zero
        // distance yields Infinity or NaN, and that axis is then left untouched.
        double xAxisScale = arrangeSize.Width / renderSpace.XAbsoluteDistance;
        double yAxisScale = arrangeSize.Height / renderSpace.YAbsoluteDistance;

        double virtualX = vTags.VirtualX;
        double virtualY = vTags.VirtualY;
        double virtualWidth = vTags.VirtualWidth;
        double virtualHeight = vTags.VirtualHeight;

        if (!double.IsNaN(xAxisScale) && !double.IsInfinity(xAxisScale))
        {
            if (!double.IsNaN(virtualWidth))
            {
                width = virtualWidth * xAxisScale;
            }

            if (!double.IsNaN(virtualX))
            {
                // For example, with XMin −5, virtualX −2 and scale 20, left = 60; with MaxToMin it
                // becomes 200 − 60 = 140.
                left = (virtualX - renderSpace.XMin) * xAxisScale;

                if (renderSpace.XAxisDirection == CartesianPlane.AxisDirection.MaxToMin)
                {
                    left = arrangeSize.Width - left;
                }
            }
        }

        if (!double.IsNaN(yAxisScale) && !double.IsInfinity(yAxisScale))
        {
            if (!double.IsNaN(virtualHeight))
            {
                height = virtualHeight * yAxisScale;
            }

            if (!double.IsNaN(virtualY))
            {
                top = (virtualY - renderSpace.YMin) * yAxisScale;

                if (renderSpace.YAxisDirection == CartesianPlane.AxisDirection.MaxToMin)
                {
                    top = arrangeSize.Height - top;
                }
            }
        }

        return new(left, top, width, height);
    }

    /// <summary>
    /// Anchors the origin with the bounds' size through the inherited overload and uses the result
    /// as an offset, so the size is preserved.
    /// </summary>
    private Rectangle MoveToAnchor(Rectangle bounds, AnchorPoint anchorPoint)
    {
        var anchoredPoint = MoveToAnchor(new(0, 0), anchorPoint, bounds.Size);
        var offsetX = anchoredPoint.X;
        var offsetY = anchoredPoint.Y;
        return new(bounds.X + offsetX, bounds.Y + offsetY, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// Every child must carry an AnchoredCanvasLayoutTag, or this throws; VirtualCanvasLayoutTag
    /// qualifies because it derives from it. The order is: canvas position, then virtual override,
    /// then anchor shift. The render space is returned as the arrange tag.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
    {
        var arrangedChildren = ImmutableArray.CreateBuilder<ArrangeResult>(measureResult.Children.Length);

        foreach (var child in measureResult.Children)
        {
            if (child.Element.LayoutTag is not AnchoredCanvasLayoutTag cTags)
            {
                throw new InvalidOperationException("Children of Canvas must have the CanvasLayoutTag");
            }

            var position = CalculateCanvasPosition(arrangeSize, child);
            var bounds = CalculateVirtualCanvasPosition(arrangeSize, child.Element, position, child.DesiredSize, RenderSpace);
            bounds = MoveToAnchor(bounds, cTags.AnchorPoint);
            var arrangeResult = child.Element.Arrange(child, bounds);
            arrangedChildren.Add(arrangeResult);
        }

        return (arrangeSize, arrangedChildren.MoveToImmutable(), RenderSpace);
    }

    /// <summary>
    /// Maps a virtual point to output coordinates with the same scaling and mirroring, but without
    /// the NaN or infinity guards. A zero axis distance therefore produces non-finite coordinates.
    /// </summary>
    protected Point CalculateVirtualCanvasPosition(Size size, double virtualX, double virtualY, CartesianPlane renderSpace)
    {
        double xAxisScale = size.Width / renderSpace.XAbsoluteDistance;
        double yAxisScale = size.Height / renderSpace.YAbsoluteDistance;

        double calcPos = (virtualX - renderSpace.XMin) * xAxisScale;

        if (renderSpace.XAxisDirection == CartesianPlane.AxisDirection.MaxToMin)
        {
            calcPos = size.Width - calcPos;
        }
        double x = calcPos;

        calcPos = (virtualY - renderSpace.YMin) * yAxisScale;
        if (renderSpace.YAxisDirection == CartesianPlane.AxisDirection.MaxToMin)
        {
            calcPos = size.Height - calcPos;
        }

        double y = calcPos;
        return new(x, y);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new VirtualCanvas(arg);

    /// <summary>
    /// Keeps the current render-space node unless the replacement is itself a Node, so replacing
    /// some other node preserves the plane.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node)
        .Add(node as Node ?? VirtualCanvasNode);

    /// <summary>
    /// Desired size comes from canvas positions and anchors only; virtual coordinates are not
    /// applied here. Untagged children are skipped rather than rejected. The extents start at zero,
    /// so the origin is always included. For example, a 20×20 child at (−10, 5) gives a size of
    /// 20×25.
    /// </summary>
    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        var results = ImmutableArray.CreateBuilder<MeasureResult>(Children.Length);
        var size = Rectangle.Empty;
        double left = 0, top = 0, right = 0, bottom = 0;

        // measure all children against our bounds
        foreach (var child in Children)
        {
            if (child.LayoutTag is AnchoredCanvasLayoutTag cTags)
            {
                var childResult = child.Measure(availableSize);
                var childPos = CalculateCanvasPosition(availableSize, childResult);
                var childSize = new Rectangle(childPos, childResult.DesiredSize);
                childSize = MoveToAnchor(childSize, cTags.AnchorPoint);
                left = Math.Min(left, childSize.Left);
                top = Math.Min(top, childSize.Top);
                right = Math.Max(right, childSize.Right);
                bottom = Math.Max(bottom, childSize.Bottom);
                results.Add(childResult);
            }
        }

        // our available size can be infinite so compute our desired size from children
        size = new(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));

        // The extent rectangle, which may have a negative origin, is returned as the measure tag.
        return (size.Size, results.ToImmutable(), size);
    }

    /// <summary>
    /// Immutable holder of the render space, which must not be null.
    /// </summary>
    internal sealed class Node : IElementNode
    {
        internal static Node Create(CartesianPlane renderSpace) => new(renderSpace);

        private Node(CartesianPlane renderSpace)
        {
            RenderSpace = renderSpace ?? throw new ArgumentNullException(nameof(renderSpace));
        }

        internal CartesianPlane RenderSpace { get; }

        /// <summary>
        /// Returns a new node rather than mutating this one, because elements share nodes.
        /// </summary>
        internal Node WithRenderSpace(CartesianPlane renderSpace) =>
            new(renderSpace: renderSpace);
    }

    /// <summary>
    /// NaN, the default, marks a virtual value as unset so that the canvas placement is used
    /// instead.
    /// </summary>
    public class VirtualCanvasLayoutTag : AnchoredCanvasLayoutTag
    {
        public VirtualCanvasLayoutTag(
            double virtualX = double.NaN,
            double virtualY = double.NaN,
            double virtualWidth = double.NaN,
            double virtualHeight = double.NaN,
            double left = double.NaN,
            double top = double.NaN,
            double right = double.NaN,
            double bottom = double.NaN,
            AnchorPoint anchorPoint = default)
            : base(left, top, right, bottom, anchorPoint)
        {
            VirtualX = virtualX;
            VirtualY = virtualY;
            VirtualWidth = virtualWidth;
            VirtualHeight = virtualHeight;
        }

        public double VirtualHeight { get; }
        public double VirtualWidth { get; }
        public double VirtualX { get; }
        public double VirtualY { get; }
    }
}

public static class VirtualCanvasExtensions
{
    /// <summary>
    /// Produces a new canvas of the same type T with its render-space node replaced.
    /// </summary>
    public static T WithRenderSpace<T>(this T self, CartesianPlane renderSpace) where T : VirtualCanvas =>
        self.WithNode(self.VirtualCanvasNode.WithRenderSpace(renderSpace: renderSpace));
}
