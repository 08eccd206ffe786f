/*
 * Builds the geometry for a rectangle with a rounded top-left corner and a snipped top-right
 * corner, plus a handle for each. GetAdjustment turns CornerSizeLeft and CornerSizeRight into
 * lengths by multiplying them by the shorter side of the bounding box. The handle positions and
 * the corner cuts use the same lengths. The shaped rectangle then goes through the base class's
 * outline, selection-point and adjustment-point steps before the transform is set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   internal sealed class SnipRoundRectangleGeometry : RectangleBaseGeometry
   {
      private readonly SnipRoundRectangle _rectangle;

      public SnipRoundRectangleGeometry(SnipRoundRectangle rectangle, float lineWeight, float rotation)
         : base(lineWeight, rotation)
      {
         _rectangle = rectangle ?? throw new ArgumentNullException(nameof(rectangle));
      }

      private Geometry GetAdjustmentPointGeometry(double x, double y, double selectionMargin)
      {
         return new EllipseGeometry(new Point(x, y), selectionMargin, selectionMargin);
      }

      private (double, double) GetAdjustment(Rect boundingBox)
      {
         // For a 150×90 box, CornerSizeLeft 0.2 and CornerSizeRight 0.3 give 18 and 27.
         double minSide = Math.Min(boundingBox.Width, boundingBox.Height);
         double cornerSize1 = _rectangle.CornerSizeLeft * minSide;
         double cornerSize2 = _rectangle.CornerSizeRight * minSide;
         return (cornerSize1, cornerSize2);
      }

      public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         double selectionMargin = geometryPackage.ResizeGizmoSize;
         (double cornerSize1, double cornerSize2) = GetAdjustment(boundingBox);
         // Both handles lie on the top edge: the left one sits Left + the rounding length in from
         // the left, and the right one sits Right − the snip length in from the right.
         var p1 = GetAdjustmentPointGeometry(boundingBox.Left + cornerSize1, boundingBox.Top, selectionMargin);
         var p2 = GetAdjustmentPointGeometry(boundingBox.Right - cornerSize2, boundingBox.Top, selectionMargin);
         // The union combines the two handle circles into one geometry without moving them.
         return Geometry.Combine(p1, p2, GeometryCombineMode.Union, Transform.Identity);
      }

      public override Geometry MakeGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         (double rawCornerSize1, double rawCornerSize2) = GetAdjustment(boundingBox);
         double cornerSize1 = rawCornerSize1;
         double cornerSize2 = rawCornerSize2;

         Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
         // The left length sets the rounded corner and the right length sets the snipped corner,
         // in the same order as the handles.
         geometry = RoundCorner(geometry, boundingBox, cornerSize1, Corner.TopLeft);
         geometry = SnipCorner(geometry, boundingBox, cornerSize2, Corner.TopRight);

         geometry = AddOutline(geometry);
         geometry = AddSelectionPoints(geometry, geometryPackage);
         geometry = AddAdjustmentPoints(geometry, geometryPackage);

         // Set after all additions so the whole result, handles included, shares one transform.
         geometry.Transform = GetTransforms(geometryPackage);
         return geometry;
      }
   }
}
