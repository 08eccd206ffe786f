/*
 * Stacks all children over the same area. Each child is measured with the full available size, and
 * the panel's desired size is built up with Size.Max over the children's desired sizes. Each child
 * is then arranged into a rectangle built from the whole arrange size. Create hands out one
 * instance, built once in the static constructor.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Panels
{
    public class DefaultPanel : Panel
    {
        private static          DefaultPanel s_defaultInstance;
        internal static new ElementNodeArgument DefaultStack { get; }

        /// <summary>
        /// DefaultStack must be assigned before the shared instance is constructed from it, so the
        /// two assignments keep this order.
        /// </summary>
        static DefaultPanel()
        {
            DefaultStack     = Panel.DefaultStack.Add(Node.Create());
            s_defaultInstance = new(DefaultStack);
        }

        internal DefaultPanel(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg))
        {
            DefaultPanelNode = arg.GetNode<Node>();
        }

        internal Node DefaultPanelNode { get; }

        protected override
            (Size, ImmutableArray<ArrangeResult>, object) ArrangeOverride(MeasureResult measureResult,
                Size arrangeSize)
        {
            var arrangeResults = ImmutableArray.CreateBuilder<ArrangeResult>(measureResult.Children.Length);

            foreach (var child in measureResult.Children)
            {
                // Every child receives the same rectangle built from the full arrange size rather
                // than its own desired size, so children overlap.
                var arrangeResult = child.Element.Arrange(child, new Rectangle(arrangeSize));
                arrangeResults.Add(arrangeResult);
            }

            return (arrangeSize, arrangeResults.MoveToImmutable(), null);
        }

        protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        {
            return (T) (Element) new DefaultPanel(arg);
        }

        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            return base.GetNodesReplacedBy(node).Add(node as Node ?? DefaultPanelNode);
        }

        protected override
            (Size, ImmutableArray<MeasureResult>, object) MeasureOverride(Size availableSize)
        {
            var measureChildren = ImmutableArray.CreateBuilder<MeasureResult>(Children.Length);
            // Starts from a default-constructed Size; with no children, this is the size the panel
            // reports.
            var measureSize     = new Size();

            foreach (var child in Children)
            {
                var result = child.Measure(availableSize);
                measureChildren.Add(result);
                measureSize = Size.Max(measureSize, result.DesiredSize);
            }

            return (measureSize, measureChildren.MoveToImmutable(), null);
        }
        
        /// <summary>
        /// Returns the same shared instance on every call rather than a new panel.
        /// </summary>
        public static DefaultPanel Create()
        {
            return s_defaultInstance;
        }
        
        internal sealed class Node : IElementNode
        {
            internal static Node Create()
            {
                return new();
            }

            private Node()
            {
            }
        }
    }
}
