/*
 * Fits its single child into a square, sized from the smaller side of the space it is given. When
 * both sides are unbounded, an optional default size from the node is used for measuring the
 * child. Measure reports a square at least as large as the child's larger side. Arrange then
 * settles on the square of the smaller arranged side.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Controls
{
    public class UniformDecorator : Control
    {
        internal static ElementNodeArgument DefaultStack { get; } =
            Control.DefaultStack.Add(Node.Create());

        public static UniformDecorator Create()
        {
            return new UniformDecorator(DefaultStack);
        }

        public UniformDecorator(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg))
        {
            UniformDecoratorNode = arg.GetNode<Node>();
        }

        public double DefaultSize => UniformDecoratorNode.DefaultSize;
        internal Node UniformDecoratorNode { get; }

        protected override (Size size, object data) ArrangeControl(Size arrangeSize, object measureData)
        {
            // For example, an arranged size of 300x120 becomes 120x120; no arrange data is
            // produced.
            double size = Math.Min(arrangeSize.Width, arrangeSize.Height);
            arrangeSize = new Size(size, size);
            return (arrangeSize, null);
        }

        protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        {
            return (T)(object)new UniformDecorator(arg);
        }

        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            return base.GetNodesReplacedBy(node).Add(node as Node ?? UniformDecoratorNode);
        }

        protected override (Size, ImmutableArray<MeasureResult>, object) MeasureOverride(Size availableSize)
        {
            // Without a child, the decorator takes no space.
            if (Child == null)
            {
                return (Size.Empty, ImmutableArray<MeasureResult>.Empty, null);
            }

            // The minimum is infinite only when both sides are unbounded. Only then is DefaultSize
            // used, and NaN, the default value, leaves the size infinite.
            double size = Math.Min(availableSize.Width, availableSize.Height);
            if (double.IsInfinity(size) && !double.IsNaN(DefaultSize))
            {
                size = DefaultSize;
            }

            availableSize = new Size(size, size);
            MeasureResult result = Child.Measure(availableSize);
            var measures = ImmutableArray.Create(result);

            // The reported square follows the child's larger dimension. For example, a child
            // wanting 60x80 gives 80x80.
            double maxSize = Math.Max(result.DesiredSize.Width, result.DesiredSize.Height);
            var actualSize = new Size(maxSize, maxSize);

            if (!Size.IsInfinity(availableSize))
            {
                // With bounded space, the square grows to fill it: for 200x100 available the child
                // gets 100x100, and 80x80 becomes 100x100.
                actualSize = Size.Max(actualSize, availableSize);
            }

            return (actualSize, measures, null);
        }

        internal sealed class Node : IElementNode
        {
            internal static Node Create()
            {
                // NaN means no default size, so unbounded measuring passes infinity to the child.
                return new Node(double.NaN);
            }

            /// <summary>
			///     Creates a node instance.
			/// </summary>
			/// <param name="defaultSize">Default size</param>
            public Node(double defaultSize)
            {
                DefaultSize = defaultSize;
            }

            public double DefaultSize { get; }

            internal Node WithDefaultSize(double defaultSize)
            {
                return new Node(defaultSize);
            }
        }
    }
}
