/*
 * Builds the interactive outline of a pie slice. It makes a closed path from the bounding-box
 * centre out to the ellipse at the pie's start angle, then clockwise along the ellipse to its end
 * angle and back. One ellipse routine finds both edge points, and the same two points centre the
 * circular adjustment handles. The path is then widened by the line weight, gets the base class's
 * selection and adjustment points, and takes the base transforms plus rotation.
 */
using Dratanor.Library.Extensions;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class PieGeometry : RotatableOutlineGeometry
    {
        private readonly Pie _pie;

        public PieGeometry(Pie pie, float lineWeight, float rotation)
            : base(lineWeight, rotation)
        {
            _pie = pie ?? throw new ArgumentNullException(nameof(pie));
        }

        /// <summary>
        /// Angles are in degrees from the positive x axis, and since y grows downward, larger
        /// angles turn clockwise on screen. The point lies along that direction at the ellipse's
        /// polar radius, halfWidth*halfHeight divided by r. For a 200 by 100 box, 0 degrees gives x
        /// 0, y 50, r 50 and an offset of (100, 0), the right-edge midpoint. 90 degrees gives an
        /// offset of (0, 50), the bottom midpoint.
        /// </summary>
        private Point CalculateEllipseEdgePoint(double angle, Rect boundingBox)
        {
            var a = Math.PI / 180 * angle;

            var halfWidth = boundingBox.Width / 2;
            var halfHeight = boundingBox.Height / 2;

            var x = halfWidth * Math.Sin(a);
            var y = halfHeight * Math.Cos(a);

            var r = Math.Sqrt(x * x + y * y);

            var b = halfWidth * halfHeight;
            var xProportion = (b * Math.Cos(a)) / r;
            var yProportion = (b * Math.Sin(a)) / r;

            return new Point(boundingBox.Left + halfWidth + xProportion, boundingBox.Top + halfHeight + yProportion);
        }

        private (Point startPoint, Point endPoint) GetAdjustmentPoints(Rect boundingBox)
        {
            var startPoint = CalculateEllipseEdgePoint(_pie.StartAngle, boundingBox);
            var endPoint = CalculateEllipseEdgePoint(_pie.EndAngle, boundingBox);
            return (startPoint, endPoint);
        }

        public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var size = geometryPackage.ResizeGizmoSize;
            var (startPoint, endPoint) = GetAdjustmentPoints(boundingBox);
            var startGizmoGeometry = new EllipseGeometry(startPoint, size, size);
            var endGizmoGeometry = new EllipseGeometry(endPoint, size, size);

            return Geometry.Combine(startGizmoGeometry, endGizmoGeometry, GeometryCombineMode.Union, Transform.Identity);
        }

        public override Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var a = boundingBox.Width / 2;
            var b = boundingBox.Height / 2;
            var center = new Point(boundingBox.Left + a, boundingBox.Top + b);

            var (startPoint, endPoint) = GetAdjustmentPoints(boundingBox);

            var startPointVector = new Vector(startPoint.X - center.X, startPoint.Y - center.Y);
            var endPointVector = new Vector(endPoint.X - center.X, endPoint.Y - center.Y);
            // AngleBetween is signed: a positive value means the end lies less than 180 degrees
            // clockwise from the start, so zero or below needs the large arc. Start 0 and end 90
            // give +90 and a quarter arc; start 90 and end 0 give -90 and a three-quarter arc.
            var angle = Vector.AngleBetween(startPointVector, endPointVector);

            var segments = new PathSegment[]
            {
                new LineSegment(startPoint, true),
                new ArcSegment
                {
                    IsLargeArc = angle <= 0,
                    Point = endPoint,
                    Size = new Size(a, b),
                    SweepDirection = SweepDirection.Clockwise
                }
            };

            var pathFigure = new PathFigure(center, segments, true);
            Geometry geometry = new System.Windows.Media.PathGeometry(new[] { pathFigure });
            geometry = AddOutline(geometry);
            geometry = AddSelectionPoints(geometry, geometryPackage);
            geometry = AddAdjustmentPoints(geometry, geometryPackage);

            geometry.Transform = GetTransforms(geometryPackage);

            return geometry;
        }
    }
}
