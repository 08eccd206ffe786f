/*
 * Builds a rectangle whose diagonal corner pairs share a radius: RadiusNWSE rounds top-left and
 * bottom-right, and RadiusNESW rounds top-right and bottom-left. Each radius is a fraction of the
 * box's shorter side. Two handles on the top edge control them, one measured in from the left for
 * NWSE and one in from the right for NESW. Their circles are unioned into one geometry.
 */
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class Round2DiagRectangleGeometry : RectangleBaseGeometry
    {
        private readonly Round2DiagRectangle _rectangle;

        public Round2DiagRectangleGeometry(Round2DiagRectangle rectangle, float lineWeight, float rotation)
            : base(lineWeight, rotation)
        {
            _rectangle = rectangle ?? throw new ArgumentNullException(nameof(rectangle));
        }

        private System.Windows.Media.Geometry GetAdjustmentPointGeometry(double x, double y, double selectionMargin)
        {
            return new System.Windows.Media.EllipseGeometry(new Point(x, y), selectionMargin, selectionMargin);
        }

        private (double nwse, double nesw) GetAdjustment(Rect boundingBox)
        {
            // Scaling both radii by the shorter side keeps them proportional when the box is
            // stretched. For a 200 by 100 box, RadiusNWSE 0.1 and RadiusNESW 0.3 give 10 and 30,
            // placing the handles at Left plus 10 and Right minus 30.
            double min = Math.Min(boundingBox.Width, boundingBox.Height);
            var nwse = _rectangle.RadiusNWSE * min;
            var nesw = _rectangle.RadiusNESW * min;
            return (nwse, nesw);
        }

        public override System.Windows.Media.Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var resizeGizmoSize = geometryPackage.ResizeGizmoSize;
            var (nwse, nesw) = GetAdjustment(boundingBox);
            var nwseGeometry = GetAdjustmentPointGeometry(boundingBox.Left + nwse, boundingBox.Top, resizeGizmoSize);
            var neswGeometry = GetAdjustmentPointGeometry(boundingBox.Right - nesw, boundingBox.Top, resizeGizmoSize);

            return System.Windows.Media.Geometry.Combine(nwseGeometry, neswGeometry, GeometryCombineMode.Union, Transform.Identity); ;
        }

        public override System.Windows.Media.Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var (nwse, nesw) = GetAdjustment(boundingBox);

            System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
            // Each RoundCorner call takes the previous result, so the four corners accumulate on
            // one geometry, paired with radii along the diagonals.
            geometry = RoundCorner(geometry, boundingBox, nwse, Corner.TopLeft);
            geometry = RoundCorner(geometry, boundingBox, nesw, Corner.TopRight);
            geometry = RoundCorner(geometry, boundingBox, nesw, Corner.BottomLeft);
            geometry = RoundCorner(geometry, boundingBox, nwse, Corner.BottomRight);

            geometry = AddOutline(geometry);
            geometry = AddSelectionPoints(geometry, geometryPackage);
            geometry = AddAdjustmentPoints(geometry, geometryPackage);

            geometry.Transform = GetTransforms(geometryPackage);

            return geometry;
        }
    }
}
