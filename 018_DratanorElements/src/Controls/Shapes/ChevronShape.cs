/*
 * Declares a chevron-shaped control whose skew, flat flag and border line style live in an
 * immutable nested node. The node sits in an element node argument, and a copy with one setting
 * changed is built from that node. Rendering turns the current settings, together with inherited
 * bounds, z-order, brush and border values, into one chevron artifact. A single default instance,
 * built from the default stack, is shared by every call to Create.
 */
using System;
using System.Collections.Generic;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Controls.Shapes
{
    public class ChevronShape : Shape
    {
        /// <summary>
        /// Extends the base shape stack with a chevron node holding the defaults: skew 2.0, not
        /// flat, solid border.
        /// </summary>
        internal static ElementNodeArgument DefaultStack { get; } =
            Shape.DefaultStack.Add(Node.Create());

        private static ChevronShape s_defaultInstance;

        /// <summary>
        /// Static property initializers run before this body, so DefaultStack is already built when
        /// the shared instance is made.
        /// </summary>
        static ChevronShape()
        {
            s_defaultInstance = new ChevronShape(DefaultStack);
        }

        /// <summary>
        /// Returns the same shared instance on every call rather than a fresh object.
        /// </summary>
        public static ChevronShape Create()
        {
            return s_defaultInstance;
        }

        public ChevronShape(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg))
        {
            // Takes the chevron node out of the argument; the base constructor receives the rest
            // through GetBaseArgument.
            ChevronShapeNode = arg.GetNode<Node>();
        }

        public Line BorderStyle => ChevronShapeNode.BorderStyle;
        internal Node ChevronShapeNode { get; }
        public bool Flat => ChevronShapeNode.Flat;
        public double Skew => ChevronShapeNode.Skew;

        protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        {
            return (T)(object)new ChevronShape(arg);
        }

        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            // A replacement that is a chevron node is used; any other node leaves the current
            // chevron node in place, alongside whatever the base stack replaces.
            return base.GetNodesReplacedBy(node).Add(node as Node ?? ChevronShapeNode);
        }

        protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
        {
            // Yields exactly one artifact, with a pen built from the border color and border
            // width.
            yield return ChevronArtifact.Create(
                bounds,
                ZOrder,
                BackgroundBrush,
                Pen.Create(BorderColor, Border),
                BorderStyle,
                Skew,
                Flat);
        }

        internal sealed class Node : IElementNode
        {
            internal static Node Create()
            {
                return new Node(2.0, false, Line.Solid);
            }

            public Node(double skew, bool flat, Line borderStyle)
            {
                // Negative skew is rejected here, so WithSkew also throws for negative values.
                if (skew < 0)
                {
                    throw new ArgumentOutOfRangeException("skew");
                }

                Skew = skew;
                Flat = flat;
                BorderStyle = borderStyle;
            }

            public Line BorderStyle { get; }
            public bool Flat { get; }
            public double Skew { get; }

            /// <summary>
            /// Nodes are immutable; each With method returns a new node and keeps the other two
            /// settings.
            /// </summary>
            internal Node WithFlat(bool flat)
            {
                return new Node(Skew, flat, BorderStyle);
            }

            internal Node WithSkew(double skew)
            {
                return new Node(skew, Flat, BorderStyle);
            }
        }
    }
}
