/*
 * Draws a single marker in its node's color, as a circle, square or triangle. The marker's values
 * live in a nested immutable Node that travels in the element's node argument: Create builds that
 * node on the default stack and wraps it, the constructor reads it back, and every marker property
 * reads through it. When the element's nodes are replaced, the marker node is carried along, so
 * the element keeps its marker state.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable;
using System.Collections.Generic;
using System.Windows.Media;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.Elements
{
    public class MarkerElement : Shape
    {
        public MarkerElement(ElementNodeArgument arg)
            : base(GetBaseArgument(arg))
        {
            MarkerElementNode = arg.GetNode<Node>();
        }

        public Color Color => MarkerElementNode.Color;
        public int Index => MarkerElementNode.Index;
        internal Node MarkerElementNode { get; }
        public MarkerKind MarkerKind => MarkerElementNode.Kind;
        public uint Size => MarkerElementNode.Size;

        /// <summary>
        /// The marker node is added on top of the default stack, so the base shape and this element
        /// both receive it in one argument.
        /// </summary>
        private static ElementNodeArgument CreateNode(int index, MarkerKind kind, Color color, uint size)
        {
            return DefaultStack
                .Add(Node.Create(index, kind, color, size));
        }

        internal static MarkerElement Create(int index, MarkerKind kind, Color color, uint size)
        {
            return new MarkerElement(CreateNode(index, kind, color, size));
        }

        /// <summary>
        /// A replacing marker Node takes the place of the current one; any other node type keeps
        /// the current marker node, so the element never ends up without one.
        /// </summary>
        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            return base.GetNodesReplacedBy(node)
                .Add(node as Node ?? MarkerElementNode);
        }

        protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
        {
            // Size is not read here; the shape is given the whole bounds passed in by the caller.
            IRenderArtifact shape = null;
            switch (MarkerKind)
            {
                case MarkerKind.Circle:
                    shape = new EllipseArtifact(bounds, Color, 0, Colors.Transparent);
                    break;
                case MarkerKind.Square:
                    shape = new RectangleArtifact(bounds, Color, 0, Colors.Transparent);
                    break;
                case MarkerKind.Triangle:
                    shape = new TriangleArtifact(bounds, Color, 0, Colors.Transparent);
                    break;
            }

            // A kind other than the three handled leaves shape null, and then nothing is yielded,
            // so the marker draws nothing.
            if (shape != null)
            {
                yield return shape;
            }
        }

        /// <summary>
        /// Immutable holder of the marker values; the constructor is private, so instances come
        /// only from Create.
        /// </summary>
        internal sealed class Node : IElementNode
        {
            private Node(int index, MarkerKind kind, Color color, uint size)
            {
                Index = index;
                Kind = kind;
                Color = color;
                Size = size;
            }

            public Color Color { get; }
            public int Index { get; }
            public MarkerKind Kind { get; }

            public uint Size { get; }

            internal static Node Create(int index, MarkerKind kind, Color color, uint size)
            {
                return new Node(index, kind, color, size);
            }
        }
    }
}
