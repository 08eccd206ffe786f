/*
 * Cuts one corner out of a finished rectangle-based geometry, either rounded or snipped. Both
 * helpers build a small region at the chosen corner of the bounding box and subtract it from the
 * input with an Exclude combine. The result is a new geometry.
 */
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal abstract class RectangleBaseGeometry : RotatableOutlineGeometry
    {
        internal enum Corner { TopLeft, TopRight, BottomLeft, BottomRight }

        public RectangleBaseGeometry(float lineWeight, float rotation) : base(lineWeight, rotation)
        {
        }

        /// <summary>
        /// The same radius is used on both axes of the rounded mask, so the cut follows a circular
        /// arc. The quadrant rectangle keeps the cut to the one chosen corner.
        /// </summary>
        protected Geometry RoundCorner(
            Geometry geometry,
            Rect boundingBox,
            double radius,
            Corner corner)
        {
            var isLeft = (corner == Corner.BottomLeft || corner == Corner.TopLeft);
            var isTop = (corner == Corner.TopLeft || corner == Corner.TopRight);

            var halfWidth = boundingBox.Width / 2;
            var halfHeight = boundingBox.Height / 2;

            // x and y are the top-left of the quadrant that holds the chosen corner. For a 100×50
            // box at (0,0) and TopRight this gives isLeft false and isTop true, so the quadrant is
            // (50,0,50,25).
            var x = boundingBox.Left + (isLeft ? 0 : halfWidth);
            var y = boundingBox.Top + (isTop ? 0 : halfHeight);

            var mask = new System.Windows.Media.RectangleGeometry(boundingBox, radius, radius);
            var subMask = new System.Windows.Media.RectangleGeometry(new Rect(x, y, halfWidth, halfHeight));

            Geometry.Combine(mask, subMask, GeometryCombineMode.Intersect, Transform.Identity);
            // The quadrant minus the rounded rectangle leaves only the area beyond the curve in
            // that corner. That area is then removed from the input geometry.
            var halfCircle = Geometry.Combine(subMask, mask, GeometryCombineMode.Exclude, Transform.Identity);
            
            return Geometry.Combine(geometry, halfCircle, GeometryCombineMode.Exclude, Transform.Identity);
        }

        protected Geometry SnipCorner(
            Geometry geometry,
            Rect boundingBox,
            double cornerSize,
            Corner corner)
        {
            var isLeft = corner == Corner.BottomLeft || corner == Corner.TopLeft;
            var isTop = corner == Corner.TopLeft || corner == Corner.TopRight;

            // Starts at the box corner itself rather than at a quadrant.
            var x = isLeft ? boundingBox.Left : boundingBox.Right;
            var y = isTop ? boundingBox.Top : boundingBox.Bottom;

            // WPF's y axis grows downward, so a top corner steps down (+) and a bottom corner
            // steps up (−). Likewise a left corner steps right. For BottomRight of (0,0,100,50)
            // with size 10, the triangle is (90,50), (100,50), (100,40).
            var deltaY = isTop ? cornerSize : (-cornerSize);
            var deltaX = isLeft ? cornerSize : (-cornerSize);

            var start = new Point(x, y);
            var horizontalEdgePoint = new Point(x + deltaX, y);
            var end = new Point(x, y + deltaY);

            var segment1 = new LineSegment(start, isStroked: true);
            var segment2 = new LineSegment(end, isStroked: true);

            // The closed figure runs from the point on the horizontal edge to the corner, then to
            // the point on the vertical edge, and back.
            var figure = new PathFigure(horizontalEdgePoint,
                new [] { segment1, segment2 },
                 closed: true);

            var cornerTriangle = new PathGeometry(new[] { figure });

            return Geometry.Combine(geometry, cornerTriangle, GeometryCombineMode.Exclude, Transform.Identity);
        }
    }
}
