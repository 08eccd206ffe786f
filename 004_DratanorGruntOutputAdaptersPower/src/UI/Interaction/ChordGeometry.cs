/*
 * Builds a chord: an elliptical arc inside the bounding box, closed by a straight line between its
 * ends. The start and end angles from the Chord are mapped onto the inscribed ellipse. Those two
 * points serve both as the arc ends and as the adjustment handles. The shape then gets the
 * inherited outline, selection handles, adjustment handles and transform, in that order.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class ChordGeometry : RotatableOutlineGeometry
    {
        private readonly Chord _chord;

        public ChordGeometry(Chord chord, float lineWeight, float rotation) : base(lineWeight, rotation)
        {
            _chord = chord ?? throw new ArgumentNullException(nameof(chord));
        }

        /// <summary>
        /// The angle is in degrees from the positive x axis. Because WPF's y axis points down,
        /// growing angles move clockwise on screen. Example: box (0,0,200,100) at 90 degrees gives
        /// numerator 100, denominator 0 and composite 100. That yields offsets (0, 50), which is
        /// the point (100,100) at the bottom centre.
        /// </summary>
        private Point CalculateEllipseEdgePoint(double angle, Rect boundingBox)
        {
            // convert to radians
            var radians = Dratanor.Library.MathUtility.DegToRad * angle;

            // ellipse in polar form: r = AB / sqrt((A sin(t))^2 + (B cos(t))^2)  where angle is t, A half width, B half height
            // https://math.stackexchange.com/a/432600

            var radiusX = boundingBox.Width / 2d;
            var radiusY = boundingBox.Height / 2d;
            var numerator = radiusX * Math.Sin(radians);
            var denominator = radiusY * Math.Cos(radians);
            var composite = Math.Sqrt((numerator * numerator) + (denominator * denominator));

            // when we have r then calculate x by r * cos(angle), y by r * sin(angle)
            var compositeCos = (radiusX * radiusY * Math.Cos(radians)) / composite;
            var compositeSin = (radiusX * radiusY * Math.Sin(radians)) / composite;
            // The offsets are relative to the ellipse centre, so the half-sizes are added back to
            // the box's left and top.
            var x = boundingBox.Left + radiusX + compositeCos;
            var y = boundingBox.Top + radiusY + compositeSin;

            return new Point(x, y);
        }

        /// <summary>
        /// Both the handle geometry and the arc use this, so the handles always sit on the arc
        /// ends.
        /// </summary>
        private (Point startEdgePoint, Point endEdgePoint) GetAdjustmentPoints(Rect boundingBox)
        {
            var startEdgePoint = CalculateEllipseEdgePoint(_chord.StartAngle, boundingBox);
            var endEdgePoint = CalculateEllipseEdgePoint(_chord.EndAngle, boundingBox);
            return (startEdgePoint, endEdgePoint);
        }

        public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var radius = geometryPackage.ResizeGizmoSize;
            var (startPoint, endPoint) = GetAdjustmentPoints(boundingBox);

            var start = new EllipseGeometry(startPoint, radius, radius);
            var end = new EllipseGeometry(endPoint, radius, radius);

            // The two handle circles are unioned into a single geometry.
            return Geometry.Combine(start, end, GeometryCombineMode.Union, Transform.Identity);
        }

        public override Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var radiusX = boundingBox.Width / 2d;
            var radiusY = boundingBox.Height / 2d;
            var center = new Point(boundingBox.Left + radiusX, boundingBox.Top + radiusY);

            var (startEdgePoint, endEdgePoint) = GetAdjustmentPoints(boundingBox);
            

            var vectorStart = new Vector(startEdgePoint.X - center.X, startEdgePoint.Y - center.Y);
            var vectorEnd = new Vector(endEdgePoint.X - center.X, endEdgePoint.Y - center.Y);
            // The result is signed degrees. In screen coordinates a positive value means the end
            // lies less than 180 degrees clockwise from the start.
            var diff = Vector.AngleBetween(vectorStart, vectorEnd);

            var arcSegment = new ArcSegment
            {
                IsLargeArc = diff <= 0,
                Point = endEdgePoint,
                Size = new Size(radiusX, radiusY),
                SweepDirection = SweepDirection.Clockwise
            };
            var pathSegment = new PathSegment[] {arcSegment};

            // Passing true closes the figure, which adds the straight chord line from the end
            // point back to the start.
            var pathFigure = new PathFigure[] {new PathFigure(startEdgePoint, pathSegment, true)};
            Geometry middle = new PathGeometry(pathFigure);

            middle = AddOutline(middle);
            middle = AddSelectionPoints(middle, geometryPackage);
            middle = AddAdjustmentPoints(middle, geometryPackage);
            // GetTransforms is virtual, so this resolves to the most derived override. It is set
            // last so it covers the whole group, handles included.
            middle.Transform = GetTransforms(geometryPackage);

            return middle;
        }
    }
}
