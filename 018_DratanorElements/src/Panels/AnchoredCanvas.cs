/*
 * Places children on a canvas by left/top/right/bottom offsets, then shifts each one by an anchor
 * point, so the offset says where the child's anchor lands rather than where its top-left corner
 * goes. Measuring is inherited from Canvas. Arranging asks CalculateAnchoredCanvasPosition for
 * each measured child, which reuses the Canvas offset rule per axis and then applies MoveToAnchor.
 * Every child must carry an AnchoredCanvasLayoutTag, or arranging throws. Configuration lives in a
 * node stack (the Canvas stack plus one AnchoredCanvas.Node), which the constructor,
 * CreateInstance and GetNodesReplacedBy pass along.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Panels
{
    public class AnchoredCanvas : Canvas
    {
        /// <summary>
        /// The Canvas default stack with this class's own node appended; Create builds new
        /// instances from it, and the constructor reads that node back out.
        /// </summary>
        internal static new ElementNodeArgument DefaultStack { get; } = Canvas.DefaultStack.Add(Node.Create());

        /// <summary>
        /// The full argument supplies this class's node for AnchoredCanvasNode, while the base
        /// constructor receives only what Element.GetBaseArgument returns.
        /// </summary>
        internal AnchoredCanvas(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg))
        {
            AnchoredCanvasNode = arg.GetNode<Node>();
        }

        internal Node AnchoredCanvasNode { get; }


        /// <summary>
        /// Gives the shift that puts the anchor of a span of this size on the computed coordinate:
        /// Min gives 0, Center gives -size/2 and Max gives -size, so a width of 40 yields 0, -20 or
        /// -40.
        /// </summary>
        private double CalculateAnchorOffset(double size, AnchorPoint.AnchorPosition anchorPosition)
        {
            switch (anchorPosition)
            {
                case AnchorPoint.AnchorPosition.Center:
                    return -size / 2;
                case AnchorPoint.AnchorPosition.Max:
                    return -size;
            }

            return 0d;
        }

        /// <summary>
        /// Each child is placed at its own desired size, with no clipping or stretching to
        /// arrangeSize, and the canvas reports the whole arrangeSize as its own size.
        /// </summary>
        protected override (Size, ImmutableArray<ArrangeResult>, object) ArrangeOverride(
                MeasureResult measureResult, Size arrangeSize)
        {
            var arrangeResults = ImmutableArray.CreateBuilder<ArrangeResult>(measureResult.Children.Length);

            foreach (var child in measureResult.Children)
            {
                var position = CalculateAnchoredCanvasPosition(arrangeSize, child);

                var region = new Rectangle(position, child.DesiredSize);
                var arrangeResult = child.Element.Arrange(child, region);
                arrangeResults.Add(arrangeResult);
            }

            return (arrangeSize, arrangeResults.ToImmutable(), null);
        }

        /// <summary>
        /// Per axis, Left wins over Right and Top over Bottom, and with neither set the coordinate
        /// is 0. Worked case: arrange width 200, child width 40, Left NaN and Right 10 give 200 -
        /// 40 - 10 = 150, and a Center X anchor then moves it to 150 - 20 = 130.
        /// </summary>
        protected Point CalculateAnchoredCanvasPosition(Size arrangeSize, MeasureResult child)
        {
            if (child.Element.LayoutTag is not AnchoredCanvasLayoutTag layoutTag)
            {
                throw new
                    System.InvalidOperationException("Children of AnchoredCanvas must have the AnchoredCanvasLayoutTag");
            }

            var positionX = CalculateCanvasPosition(layoutTag.Left, layoutTag.Right, arrangeSize.Width,
                child.DesiredSize.Width);
            var positionY = CalculateCanvasPosition(layoutTag.Top, layoutTag.Bottom, arrangeSize.Height,
                child.DesiredSize.Height);

            return MoveToAnchor(new Point(positionX, positionY), layoutTag.AnchorPoint, child.DesiredSize);
        }

        protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        {
            return (T) (Element) new AnchoredCanvas(arg);
        }

        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            // The base nodes come first, then either the given node when it is an
            // AnchoredCanvas.Node or the current one, so a replacement node of another type leaves
            // this node unchanged.
            return base.GetNodesReplacedBy(node).Add(node as Node ?? AnchoredCanvasNode);
        }

        /// <summary>
        /// PositionX acts only on the width and PositionY only on the height, each independently of
        /// the other.
        /// </summary>
        protected Point MoveToAnchor(Point position, AnchorPoint anchorPoint, Size desiredSize)
        {
            var x = position.X + CalculateAnchorOffset(desiredSize.Width, anchorPoint.PositionX);

            var y = position.Y + CalculateAnchorOffset(desiredSize.Height, anchorPoint.PositionY);
            return new Point(x, y);
        }
    
        public static new AnchoredCanvas Create()
        {
            return new AnchoredCanvas(DefaultStack);
        }
        
        public class AnchoredCanvasLayoutTag : CanvasLayoutTag
        {
            /// <summary>
            /// NaN on an edge means that edge is unset; the default anchorPoint is
            /// default(AnchorPoint), whose two positions are both Min, the same as TopLeft.
            /// </summary>
            public AnchoredCanvasLayoutTag(double left = double.NaN, double top = double.NaN, double right = double.NaN,
                double bottom = double.NaN,
                AnchorPoint anchorPoint = default) : base(left, top, right, bottom)
            {
                AnchorPoint = anchorPoint;
            }

            public AnchorPoint AnchorPoint { get; }
        }

        /// <summary>
        /// Pairs a horizontal and a vertical AnchorPosition; because the constructor is private,
        /// only the nine static presets and the flip methods produce values other than the default.
        /// </summary>
        public struct AnchorPoint
        {
            private AnchorPoint(AnchorPosition x, AnchorPosition y)
            {
                PositionX = x;
                PositionY = y;
            }

            public static AnchorPoint BottomCenter { get; } =
                new AnchorPoint(AnchorPosition.Center, AnchorPosition.Max);

            public static AnchorPoint BottomLeft { get; } =
                new AnchorPoint(AnchorPosition.Min, AnchorPosition.Max);

            public static AnchorPoint BottomRight { get; } =
                new AnchorPoint(AnchorPosition.Max, AnchorPosition.Max);

            public static AnchorPoint CenterLeft { get; } =
                new AnchorPoint(AnchorPosition.Min, AnchorPosition.Center);

            public static AnchorPoint Center { get; } =
                new AnchorPoint(AnchorPosition.Center, AnchorPosition.Center);

            public static AnchorPoint CenterRight { get; } =
                new AnchorPoint(AnchorPosition.Max, AnchorPosition.Center);

            public static AnchorPoint TopCenter { get; } =
                new AnchorPoint(AnchorPosition.Center, AnchorPosition.Min);

            public static AnchorPoint TopLeft { get; } =
                new AnchorPoint(AnchorPosition.Min, AnchorPosition.Min);

            public static AnchorPoint TopRight { get; } =
                new AnchorPoint(AnchorPosition.Max, AnchorPosition.Min);

            // These are the starting anchor points to place the x y of the element from. Max would be the size of the
            // child element so we move the element in the opposite direction by its size.
            public enum AnchorPosition
            {
                Min, Center, Max
            }

            public AnchorPosition PositionX { get; }
            public AnchorPosition PositionY { get; }

            /// <summary>
            /// Min and Max swap while Center maps to itself, so flipping twice gives back the
            /// original position.
            /// </summary>
            private AnchorPosition Flipped(AnchorPosition anchorPosition)
            {
                return anchorPosition switch
                {
                    AnchorPosition.Min => AnchorPosition.Max,
                    AnchorPosition.Max => AnchorPosition.Min,
                    _ => anchorPosition
                };
            }

            /// <inheritdoc />
            public override bool Equals(object obj)
            {
                if (obj is AnchorPoint ap)
                {
                    // Equality depends only on the two positions, which is also all that
                    // GetHashCode combines, so equal points hash alike.
                    return PositionX == ap.PositionX && PositionY == ap.PositionY;
                }

                return false;
            }

            /// <summary>
            /// Mirrors horizontally: TopLeft becomes TopRight, and Center stays Center.
            /// </summary>
            public AnchorPoint FlippedX()
            {
                return new AnchorPoint(Flipped(PositionX), PositionY);
            }

            /// <summary>
            /// Mirrors vertically: TopLeft becomes BottomLeft, and CenterLeft stays CenterLeft.
            /// </summary>
            public AnchorPoint FlippedY()
            {
                return new AnchorPoint(PositionX, Flipped(PositionY));
            }

            /// <inheritdoc />
            public override int GetHashCode()
            {
                unchecked
                {
                    // Starting from 0 makes the first step equal to PositionX's hash; unchecked
                    // lets the multiplication by 397 wrap instead of throwing.
                    var hashCode = (0 * 397) ^ PositionX.GetHashCode();
                    hashCode = (hashCode * 397) ^ PositionY.GetHashCode();
                    return hashCode;
                }
            }
        }
        
        /// <summary>
        /// A stateless marker node; unlike Canvas.Node, each Create call returns a new instance.
        /// Declaring it with new hides Canvas.Node, so Node inside this class means this type.
        /// </summary>
        internal new sealed class Node : IElementNode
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
