/*
 * Lays out child elements in one line, horizontally or vertically, in either flow direction. The
 * stack settings live in an immutable nested Node carried in the ElementNodeArgument, and a new
 * panel is built from that argument through CreateInstance. Measuring gives each child unbounded
 * room along the stacking axis and sums their sizes. Arranging then places the children in measure
 * order, each next to the previous one.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements.Results;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Panels
{
    public class StackPanel : Panel
    {
        /// <summary>
        /// Immutable holder of the stack settings. Each With method returns a new Node that
        /// replaces one value and copies the other.
        /// </summary>
        internal sealed class Node : IElementNode
        {
            internal static Node Create()
            {
                return new Node(Orientation.Horizontal, FlowDirection.LeftToRight);
            }

            private Node(Orientation orientation, FlowDirection flowDirection)
            {
                Orientation = orientation;
                FlowDirection = flowDirection;
            }

            public FlowDirection FlowDirection { get; }

            public Orientation Orientation { get; }

            public Node WithFlowDirection(FlowDirection flowDirection)
            {
                return new Node(Orientation, flowDirection);
            }

            public Node WithOrientation(Orientation orientation)
            {
                return new Node(orientation, FlowDirection);
            }
        }

        private static StackPanel s_defaultInstance;

        /// <summary>
        /// Adds a horizontal, left-to-right Node to the base panel defaults, then builds the single
        /// shared instance that Create returns.
        /// </summary>
        static StackPanel()
        {
            DefaultStack = Panel.DefaultStack.Add(Node.Create());
            s_defaultInstance = new StackPanel(DefaultStack);
        }

        internal static ElementNodeArgument DefaultStack { get; }

        public static StackPanel Create()
        {
            return s_defaultInstance;
        }

        internal StackPanel(ElementNodeArgument arg) : base(GetBaseArgument(arg))
        {
            // Orientation and FlowDirection are read only from this Node.
            StackPanelNode = arg.GetNode<Node>();
        }

        public FlowDirection FlowDirection => StackPanelNode.FlowDirection;

        public Orientation Orientation => StackPanelNode.Orientation;

        internal Node StackPanelNode { get; }

        /// <summary>
        /// Each child gets its desired size along the stacking axis. On the cross axis it gets the
        /// larger of the panel's size and its own desired size, so a child can extend past the
        /// panel.
        /// </summary>
        protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
        {
            bool isHorizontal = this.Orientation == Orientation.Horizontal;
            bool isRightToLeft = this.FlowDirection == FlowDirection.RightToLeft;

            double offset = 0;

            var builder = ImmutableArray.CreateBuilder<ArrangeResult>(measureResult.Children.Length);

            // Right-to-left starts at the far edge and steps back by each child's size before
            // placing it. Left-to-right adds the previous child's size. Example: horizontal, width
            // 100, children 30 and 20 wide give right-to-left positions 70 and 50, or
            // left-to-right positions 0 and 30.
            double accOffset = isRightToLeft ? (isHorizontal ? arrangeSize.Width : arrangeSize.Height) : 0;

            for (int i = 0; i < measureResult.Children.Length; i++)
            {
                var currenctChildMeasureResult = measureResult.Children[i];
                Rectangle rect;
                if (isHorizontal)
                {
                    accOffset = isRightToLeft ? accOffset - currenctChildMeasureResult.DesiredSize.Width : accOffset + offset;
                    offset = currenctChildMeasureResult.DesiredSize.Width;
                    double arrangeHeight = Math.Max(arrangeSize.Height, currenctChildMeasureResult.DesiredSize.Height);
                    rect = new Rectangle(accOffset, 0, offset, arrangeHeight);
                }
                else
                {
                    accOffset = isRightToLeft ? accOffset - currenctChildMeasureResult.DesiredSize.Height : accOffset + offset;
                    offset = currenctChildMeasureResult.DesiredSize.Height;
                    double arrangeWidth = Math.Max(arrangeSize.Width, currenctChildMeasureResult.DesiredSize.Width);
                    rect = new Rectangle(0, accOffset, arrangeWidth, offset);
                }

                var childMeasureResult = measureResult.Children[i];
                var arrangeResult = currenctChildMeasureResult.Element.Arrange(childMeasureResult, rect);
                builder.Add(arrangeResult);
            }

            // The panel reports the given arrange size, not the children's total.
            return new(arrangeSize, builder.MoveToImmutable(), null);
        }

        protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        {
            // The cast goes through object because T is generic.
            return (T)(object)new StackPanel(arg);
        }

        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            // A stack Node passed in replaces the current settings. Any other node keeps the
            // current StackPanelNode in the argument.
            return base.GetNodesReplacedBy(node).Add(node as Node ?? StackPanelNode);
        }

        protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
        {
            bool isHorizontal = this.Orientation == Orientation.Horizontal;
            // Along the stacking axis each child is offered double.MaxValue, so it reports its
            // natural length. The cross axis keeps the available size.
            var measureSize = availableSize;
            if (isHorizontal)
            {
                measureSize = measureSize.WithWidth(double.MaxValue);
            }
            else
            {
                measureSize = measureSize.WithHeight(double.MaxValue);
            }

            double width = 0;
            double height = 0;

            var builder = ImmutableArray.CreateBuilder<MeasureResult>(Children.Length);

            for (int i = 0; i < Children.Length; i++)
            {
                var measureResult = Children[i].Measure(measureSize);
                builder.Add(measureResult);

                if (isHorizontal)
                {
                    // Horizontal widths add, and the height is the tallest child. Example:
                    // children 30x10 and 20x15 give 50x15. Vertical is the mirror case, and no
                    // children give 0x0.
                    width += measureResult.DesiredSize.Width;
                    height = Math.Max(height, measureResult.DesiredSize.Height);
                }
                else
                {
                    height += measureResult.DesiredSize.Height;
                    width = Math.Max(width, measureResult.DesiredSize.Width);
                }
            }

            return new(new(width, height), builder.MoveToImmutable(), null);
        }
    }
}
