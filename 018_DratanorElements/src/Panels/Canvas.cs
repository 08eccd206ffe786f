/*
 * Positions each child at a fixed offset inside its arranged area, using the Left/Top/Right/Bottom
 * values of its CanvasLayoutTag. Measuring passes the full available size to every child and
 * reports a default-constructed Size for the canvas itself, so the canvas's desired size does not
 * depend on its children. Arranging resolves one coordinate per axis and gives each child a
 * rectangle of its desired size at that point.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Panels
{
    public class Canvas : Panel
    {
        /// <summary>
        /// Panel's default stack plus the shared Canvas.Node; AnchoredCanvas appends its own node
        /// to this stack.
        /// </summary>
        internal static new ElementNodeArgument DefaultStack { get; } = Panel.DefaultStack.Add(Node.Create());

        internal Canvas(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg))
        {
            CanvasNode = arg.GetNode<Node>();
        }

        internal Node CanvasNode { get; }

        protected override
            (Size, ImmutableArray<ArrangeResult>, object) ArrangeOverride(MeasureResult measureResult,
                Size arrangeSize)
        {
            var arrangeResults = ImmutableArray.CreateBuilder<ArrangeResult>(measureResult.Children.Length);
            foreach (var child in measureResult.Children)
            {
                // Each child keeps its desired size whatever the arrange size is, so a child can
                // extend past the canvas bounds.
                var position = CalculateCanvasPosition(arrangeSize, child);

                var region = new Rectangle(position, child.DesiredSize);
                var arrangeResult = child.Element.Arrange(child, region);
                arrangeResults.Add(arrangeResult);
            }

            return (arrangeSize, arrangeResults.ToImmutable(), null);
        }

        /// <summary>
        /// Resolves one axis: a set primary edge is used as given; otherwise a set secondary edge
        /// is measured back from the far boundary; otherwise the result is 0. Example: boundary
        /// 300, size 50, primary NaN and secondary 20 give 300 - 50 - 20 = 230.
        /// </summary>
        protected double CalculateCanvasPosition(double primary, double secondary, double boundary, double size)
        {
            if (!double.IsNaN(primary))
            {
                return primary;
            }

            if (!double.IsNaN(secondary))
            {
                return boundary - size - secondary;
            }

            return 0;
        }

        protected Point CalculateCanvasPosition(Size arrangeSize, MeasureResult child)
        {
            // Throws when the tag is missing or of another type; AnchoredCanvasLayoutTag derives
            // from CanvasLayoutTag and passes this check.
            if (child.Element.LayoutTag is not CanvasLayoutTag layoutTag)
            {
                throw new InvalidOperationException("Children of Canvas must have the CanvasLayoutTag");
            }

            var positionX = CalculateCanvasPosition(layoutTag.Left, layoutTag.Right, arrangeSize.Width,
                child.DesiredSize.Width);
            var positionY = CalculateCanvasPosition(layoutTag.Top, layoutTag.Bottom, arrangeSize.Height,
                child.DesiredSize.Height);

            return new Point(positionX, positionY);
        }

        protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        {
            return (T) (Element) new Canvas(arg);
        }

        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            // Keeps the current Canvas node unless the given node is a Canvas.Node, after the base
            // class's nodes.
            return base.GetNodesReplacedBy(node).Add(node as Node ?? CanvasNode);
        }

        protected override
            (Size, ImmutableArray<MeasureResult>, object) MeasureOverride(Size availableSize)
        {
            // The capacity equals Children.Length and exactly one result is added per child, which
            // MoveToImmutable requires.
            var measureChildren = ImmutableArray.CreateBuilder<MeasureResult>(Children.Length);

            foreach (var child in Children)
            {
                measureChildren.Add(child.Measure(availableSize));
            }

            return (new Size(), measureChildren.MoveToImmutable(), null);
        }

        public static Canvas Create()
        {
            return new Canvas(DefaultStack);
        }
        
        public class CanvasLayoutTag : LayoutTag
        {
            /// <summary>
            /// NaN marks an unset edge, and all four edges default to unset, which places the child
            /// at 0,0.
            /// </summary>
            public CanvasLayoutTag(double left = double.NaN, double top = double.NaN, double right = double.NaN,
                double bottom = double.NaN)
            {
                Left   = left;
                Top    = top;
                Right  = right;
                Bottom = bottom;
            }

            public double Bottom { get; }

            public double Left { get; }

            public double Right { get; }

            public double Top { get; }
        }
        
        internal sealed class Node : IElementNode
        {
            /// <summary>
            /// The node carries no state, so one shared instance serves every Canvas.
            /// </summary>
            private static readonly Node s_empty = new();

            internal static Node Create()
            {
                return s_empty;
            }

            private Node()
            {
            }
        }
    }
}
