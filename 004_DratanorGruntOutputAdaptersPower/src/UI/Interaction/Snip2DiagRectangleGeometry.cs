/*
 * Builds the geometry for a rectangle with snipped corners on both diagonals, plus two adjustment
 * handles on the top edge. Both snip lengths come from GetAdjustment, which scales CornerSizeNWSE
 * and CornerSizeNESW by the shorter side of the bounding box. MakeGeometry and
 * GetAdjustmentPointGeometry share those lengths, so each handle lines up with the start of its
 * cut. After the corners are cut, the shape goes through the base class's outline, selection-point
 * and adjustment-point steps and then gets its transform.
 */
using System;
using System.Windows;
using System.Windows.Media;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   internal sealed class Snip2DiagRectangleGeometry : RectangleBaseGeometry
   {
      private readonly Snip2DiagRectangle _rectangle;

      public Snip2DiagRectangleGeometry(Snip2DiagRectangle rectangle, float lineWeight, float rotation)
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
         // On a 100×60 box, minSide is 60; NWSE 0.2 and NESW 0.1 give lengths of 12 and 6.
         double minSide = Math.Min(boundingBox.Width, boundingBox.Height);
         double cornerSize1 = _rectangle.CornerSizeNWSE * minSide;
         double cornerSize2 = _rectangle.CornerSizeNESW * minSide;
         return (cornerSize1, cornerSize2);
      }

      public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         double selectionMargin = geometryPackage.ResizeGizmoSize;
         (double cornerSize1, double cornerSize2) = GetAdjustment(boundingBox);
         // The left handle marks the top-left snip, which uses the NWSE length; the right handle
         // marks the top-right snip, which uses the NESW length.
         var p1 = GetAdjustmentPointGeometry(boundingBox.Left + cornerSize1, boundingBox.Top, selectionMargin);
         var p2 = GetAdjustmentPointGeometry(boundingBox.Right - cornerSize2, boundingBox.Top, selectionMargin);
         // The union merges both handle circles into one geometry; Transform.Identity leaves their
         // positions unchanged.
         return Geometry.Combine(p1, p2, GeometryCombineMode.Union, Transform.Identity);
      }

      public override Geometry MakeGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         (double rawCornerSize1, double rawCornerSize2) = GetAdjustment(boundingBox);
         double cornerSize1 = rawCornerSize1;
         double cornerSize2 = rawCornerSize2;

         Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
         // Opposite corners share a length: top-left and bottom-right take the NWSE value, and
         // top-right and bottom-left take the NESW value.
         geometry = SnipCorner(geometry, boundingBox, cornerSize1, Corner.TopLeft);
         geometry = SnipCorner(geometry, boundingBox, cornerSize2, Corner.TopRight);
         geometry = SnipCorner(geometry, boundingBox, cornerSize2, Corner.BottomLeft);
         geometry = SnipCorner(geometry, boundingBox, cornerSize1, Corner.BottomRight);

         geometry = AddOutline(geometry);
         geometry = AddSelectionPoints(geometry, geometryPackage);
         geometry = AddAdjustmentPoints(geometry, geometryPackage);

         // Set last so that it applies to the whole combined result, handles included.
         geometry.Transform = GetTransforms(geometryPackage);
         return geometry;
      }
   }
}
