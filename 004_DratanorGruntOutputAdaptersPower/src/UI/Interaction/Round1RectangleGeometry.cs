/*
 * Builds a rectangle with only its top-right corner rounded. The radius is the shape's Radius
 * fraction times the shorter side of the box. The same value places the single adjustment handle
 * on the top edge, that distance left of the right edge. The rounded path is widened by the line
 * weight and given selection points, handles and transforms.
 */
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class Round1RectangleGeometry : RectangleBaseGeometry
    {
        private readonly Round1Rectangle _rectangle;

        public Round1RectangleGeometry(Round1Rectangle rectangle, float lineWeight, float rotation)
            : base(lineWeight, rotation)
        {
            _rectangle = rectangle ?? throw new ArgumentNullException(nameof(rectangle));
        }

        /// <summary>
        /// Draws the handle as a circle centred on the point, with ResizeGizmoSize as both radii.
        /// </summary>
        private System.Windows.Media.Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
        {
            return new System.Windows.Media.EllipseGeometry(new Point(left, top), selectionMargin, selectionMargin);
        }

        /// <summary>
        /// For a 200 by 100 box and Radius 0.25, 0.25 times 100 gives 25, and the handle sits at
        /// Right minus 25 on the top edge.
        /// </summary>
        private double GetAdjustment(Rect boundingBox)
        {
            return _rectangle.Radius * Math.Min(boundingBox.Width, boundingBox.Height);
        }

        public override System.Windows.Media.Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var resizeGizmoSize = geometryPackage.ResizeGizmoSize;
            var adjustment = GetAdjustment(boundingBox);
            return GetAdjustmentPointGeometry(boundingBox.Right - adjustment, boundingBox.Top, resizeGizmoSize);
        }

        public override System.Windows.Media.Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            var adjustment = GetAdjustment(boundingBox);

            System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
            geometry = RoundCorner(geometry, boundingBox, adjustment, Corner.TopRight);

            geometry = AddOutline(geometry);
            geometry = AddSelectionPoints(geometry, geometryPackage);
            geometry = AddAdjustmentPoints(geometry, geometryPackage);

            geometry.Transform = GetTransforms(geometryPackage);

            return geometry;
        }
    }
}
