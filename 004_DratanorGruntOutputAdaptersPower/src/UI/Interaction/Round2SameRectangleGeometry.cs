/*
 * Builds a rectangle whose top corners share one radius and whose bottom corners share another,
 * each a fraction of the box's shorter side. The top handle sits on the top edge, measured in from
 * the right. The bottom handle sits on the bottom edge, measured in from the left, and both are
 * unioned into the handle geometry. The rounded path is widened, given selection points and
 * handles, and transformed.
 */
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class Round2SameRectangleGeometry : RectangleBaseGeometry
    {
        private readonly Round2SameRectangle _rectangle;

        public Round2SameRectangleGeometry(Round2SameRectangle rectangle, float lineWeight, float rotation)
            : base(lineWeight, rotation)
        {
            _rectangle = rectangle ?? throw new ArgumentNullException(nameof(rectangle));
        }

        private System.Windows.Media.Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
        {
            return new System.Windows.Media.EllipseGeometry(new Point(left, top), selectionMargin, selectionMargin);
        }

        private (double top, double bottom) GetAdjustment(Rect boundingBox)
        {
            // For a 200 by 100 box with RadiusTop 0.2 and RadiusBottom 0.05, min is 100, giving 20
            // and 5. The top handle lands at (Right minus 20, Top) and the bottom handle at (Left
            // plus 5, Bottom).
            double min = Math.Min(boundingBox.Width, boundingBox.Height);
            var top = _rectangle.RadiusTop * min;
            var bottom = _rectangle.RadiusBottom * min;
            return (top, bottom);
        }

        public override System.Windows.Media.Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var resizeGizmoSize = geometryPackage.ResizeGizmoSize;
            var (top, bottom) = GetAdjustment(boundingBox);
            var topGeometry = GetAdjustmentPointGeometry(boundingBox.Right - top, boundingBox.Top, resizeGizmoSize);
            var bottomGeometry = GetAdjustmentPointGeometry(boundingBox.Left + bottom, boundingBox.Bottom, resizeGizmoSize);

            return System.Windows.Media.Geometry.Combine(topGeometry, bottomGeometry, GeometryCombineMode.Union, Transform.Identity);
        }

        public override System.Windows.Media.Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var (top, bottom) = GetAdjustment(boundingBox);

            System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
            // Corners are rounded one after another on the running result: the top pair uses the
            // top radius and the bottom pair the bottom radius.
            geometry = RoundCorner(geometry, boundingBox, top, Corner.TopLeft);
            geometry = RoundCorner(geometry, boundingBox, top, Corner.TopRight);
            geometry = RoundCorner(geometry, boundingBox, bottom, Corner.BottomLeft);
            geometry = RoundCorner(geometry, boundingBox, bottom, Corner.BottomRight);

            geometry = AddOutline(geometry);
            geometry = AddSelectionPoints(geometry, geometryPackage);
            geometry = AddAdjustmentPoints(geometry, geometryPackage);

            geometry.Transform = GetTransforms(geometryPackage);

            return geometry;
        }
    }
}
