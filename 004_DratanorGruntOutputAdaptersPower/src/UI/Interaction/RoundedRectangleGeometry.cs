/*
 * Builds a rectangle with all four corners rounded by one radius, the shape's Radius fraction
 * times the shorter side of the box. The rounding comes from the RectangleGeometry's own corner
 * radii rather than per-corner work. The single handle sits on the top edge, that distance right
 * of the left edge. The path is then widened, given selection points and handles, and transformed.
 */
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class RoundedRectangleGeometry : RectangleBaseGeometry
    {
        private readonly RoundedRectangle _roundedRectangle;

        public RoundedRectangleGeometry(RoundedRectangle roundedRectangle, float lineWeight, float rotation)
            : base(lineWeight, rotation)
        {
            _roundedRectangle = roundedRectangle ?? throw new ArgumentNullException(nameof(roundedRectangle));
        }

        private System.Windows.Media.Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
        {
            return new System.Windows.Media.EllipseGeometry(new Point(left, top), selectionMargin, selectionMargin);
        }

        /// <summary>
        /// With a 200 by 100 box and Radius 0.2, the result is 20, used for both corner radii and
        /// the handle offset. Radius 0 gives square corners and puts the handle at the top-left
        /// corner.
        /// </summary>
        private double GetAdjustment(Rect boundingBox)
        {
            return _roundedRectangle.Radius * Math.Min(boundingBox.Width, boundingBox.Height);
        }

        public override System.Windows.Media.Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var resizeGizmoSize = geometryPackage.ResizeGizmoSize;
            var adjustment = GetAdjustment(boundingBox);
            return GetAdjustmentPointGeometry(boundingBox.Left + adjustment, boundingBox.Top, resizeGizmoSize);
        }

        public override System.Windows.Media.Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var adjustment = GetAdjustment(boundingBox);

            // Passing the same value as radiusX and radiusY gives circular rather than elliptical
            // corners.
            Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox, adjustment, adjustment);

            geometry = AddOutline(geometry);
            geometry = AddSelectionPoints(geometry, geometryPackage);
            geometry = AddAdjustmentPoints(geometry, geometryPackage);

            geometry.Transform = GetTransforms(geometryPackage);

            return geometry;
        }
    }
}
