/*
 * Base class for shape geometries that build WPF Geometry from a GeometryPackage, which carries
 * the bounding box, selection state, flip flags and handle sizes. Subclasses implement
 * MakeGeometry and GetAdjustmentPointGeometry, then wrap their shape with the protected helpers.
 * AddSelectionPoints and AddAdjustmentPoints each return either the input unchanged or a new
 * GeometryGroup holding it. Subclasses therefore assign the result of GetTransforms after
 * wrapping, so the flip also moves the handles.
 */
using System.Windows;
using System.Windows.Media;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal abstract class BaseGeometry : IGeometry
    {
        public abstract Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage);

        public abstract Geometry MakeGeometry(GeometryPackage geometryPackage);
        /// <summary>
        /// Adjustment handles appear only when this object is the sole selection. The subclass's
        /// own handle geometry is grouped with the shape under the Nonzero fill rule.
        /// </summary>
        protected Geometry AddAdjustmentPoints(Geometry geometry, GeometryPackage geometryPackage)
        {
            if (geometryPackage.SelectionState != ObjectSelectionState.SelectedAlone)
            {
                return geometry;
            }

            var adjustmentGeometry = GetAdjustmentPointGeometry(geometryPackage);

            return new GeometryGroup
            {
                Children = { geometry, adjustmentGeometry },
                FillRule = FillRule.Nonzero
            };
        }
        /// <summary>
        /// Any selection state other than NotSelected, including shared selection, adds resize
        /// circles at the four corners and four edge midpoints, plus a rotation circle above the
        /// top centre. Example: for box (0,0,100,50), handles sit at (0,0), (50,0), (100,0),
        /// (100,25) and so on, and the rotation circle at (50, -RotationGizmoPosition).
        /// </summary>
        protected Geometry AddSelectionPoints(Geometry geometry, GeometryPackage geometryPackage)
        {
            if (geometryPackage.SelectionState == ObjectSelectionState.NotSelected)
            {
                return geometry;
            }

            var boundingBox = geometryPackage.BoundingBox;

            var radius = geometryPackage.ResizeGizmoSize;
            var midX = boundingBox.Left + (boundingBox.Width / 2);
            var midY = boundingBox.Top + (boundingBox.Height / 2);
            var topLeft = new EllipseGeometry(boundingBox.TopLeft, radius, radius);
            var topMiddle = new EllipseGeometry(new Point(midX, boundingBox.Top), radius, radius);
            var topRight = new EllipseGeometry(boundingBox.TopRight, radius, radius);
            var right = new EllipseGeometry(new Point(boundingBox.Right, midY), radius, radius);
            var bottomRight = new EllipseGeometry(boundingBox.BottomRight, radius, radius);
            var bottomMiddle = new EllipseGeometry(new Point(midX, boundingBox.Bottom), radius, radius);
            var bottomLeft = new EllipseGeometry(boundingBox.BottomLeft, radius, radius);
            var left = new EllipseGeometry(new Point(boundingBox.Left, midY), radius, radius);

            var rotationRadius = geometryPackage.RotationGizmoSize;
            var rotationDifference = geometryPackage.RotationGizmoPosition;
            var rotation =
                new EllipseGeometry(new Point(midX, boundingBox.Top - rotationDifference), rotationRadius, rotationRadius);
            return new GeometryGroup
            {
                Children =
                {
                    geometry, topLeft, topMiddle, topRight, right, bottomRight, bottomMiddle, bottomLeft, left, rotation
                },
                FillRule = FillRule.Nonzero
            };
        }
        /// <summary>
        /// Returns null when neither flip flag is set. Otherwise it mirrors about the box centre
        /// with a scale of -1 on each flipped axis. Example: box left 10, width 100 gives centre x
        /// 60, so a horizontal flip maps x 20 to 100.
        /// </summary>
        protected virtual Transform GetTransforms(GeometryPackage geometryPackage)
        {
            if (geometryPackage.HorizontalFlip || geometryPackage.VerticalFlip)
            {
                var boundingBox = geometryPackage.BoundingBox;
                var centerX = boundingBox.Left + (boundingBox.Width / 2);
                var centerY = boundingBox.Top + (boundingBox.Height / 2);

                var vertical = geometryPackage.VerticalFlip ? -1 : 1;
                var horizontal = geometryPackage.HorizontalFlip ? -1 : 1;
                return new ScaleTransform(horizontal, vertical, centerX, centerY);
            }

            return null;
        }
    }
}
