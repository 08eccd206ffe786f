/*
 * Builds the geometry for a rectangle whose two top corners share one snip length and whose two
 * bottom corners share another, plus one handle for each pair. GetAdjustment scales CornerSizeTop
 * and CornerSizeBottom by the shorter side of the bounding box. Both public methods use that
 * result, so each handle sits where its cut begins. The cut rectangle then goes through the base
 * class's outline, selection-point and adjustment-point steps before the transform is set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   internal sealed class Snip2SameRectangleGeometry : RectangleBaseGeometry
   {
      private readonly Snip2SameRectangle _rectangle;

      public Snip2SameRectangleGeometry(Snip2SameRectangle rectangle, float lineWeight, float rotation)
         : base(lineWeight, rotation)
      {
         _rectangle = rectangle ?? throw new ArgumentNullException(nameof(rectangle));
      }

      private Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
      {
         return new EllipseGeometry(new Point(left, top), selectionMargin, selectionMargin);
      }

      private (double, double) GetAdjustment(Rect boundingBox)
      {
         // For a 120×80 box, minSide is 80; CornerSizeTop 0.25 and CornerSizeBottom 0.1 give 20
         // and 8.
         double minSide = Math.Min(boundingBox.Width, boundingBox.Height);
         double cornerSize1 = _rectangle.CornerSizeTop * minSide;
         double cornerSize2 = _rectangle.CornerSizeBottom * minSide;
         return (cornerSize1, cornerSize2);
      }

      public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         double selectionMargin = geometryPackage.ResizeGizmoSize;
         (double cornerSize1, double cornerSize2) = GetAdjustment(boundingBox);
         // The top-length handle sits on the top edge, measured in from the right. The
         // bottom-length handle sits on the bottom edge, measured in from the left. With the
         // lengths above and Left 0, they are centred at (100, Top) and (8, Bottom).
         var p1 = GetAdjustmentPointGeometry(boundingBox.Right - cornerSize1, boundingBox.Top, selectionMargin);
         var p2 = GetAdjustmentPointGeometry(boundingBox.Left + cornerSize2, boundingBox.Bottom, selectionMargin);
         // The two circles are merged into one geometry so callers receive a single handle shape.
         return Geometry.Combine(p1, p2, GeometryCombineMode.Union, Transform.Identity);
      }

      public override Geometry MakeGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         (double rawCornerSize1, double rawCornerSize2) = GetAdjustment(boundingBox);
         double cornerSize1 = rawCornerSize1;
         double cornerSize2 = rawCornerSize2;

         Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
         // The first length cuts both top corners and the second cuts both bottom corners,
         // matching the handle placement above.
         geometry = SnipCorner(geometry, boundingBox, cornerSize1, Corner.TopLeft);
         geometry = SnipCorner(geometry, boundingBox, cornerSize1, Corner.TopRight);
         geometry = SnipCorner(geometry, boundingBox, cornerSize2, Corner.BottomLeft);
         geometry = SnipCorner(geometry, boundingBox, cornerSize2, Corner.BottomRight);

         geometry = AddOutline(geometry);
         geometry = AddSelectionPoints(geometry, geometryPackage);
         geometry = AddAdjustmentPoints(geometry, geometryPackage);

         // Applied after all parts are added, so outline and handles transform together.
         geometry.Transform = GetTransforms(geometryPackage);
         return geometry;
      }
   }
}
