/*
 * Builds the WPF geometry for a rectangle with its top-right corner snipped, plus one adjustment
 * handle. The snip length is the shape's CornerSize fraction times the shorter side of the
 * bounding box. MakeGeometry cuts that corner from a plain rectangle, then passes the result
 * through the base class's outline, selection-point and adjustment-point steps before setting the
 * transform.
 */
using System;
using System.Windows;
using System.Windows.Media;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   internal sealed class Snip1RectangleGeometry : RectangleBaseGeometry
   {
      private readonly Snip1Rectangle _rectangle;

      public Snip1RectangleGeometry(Snip1Rectangle rectangle, float lineWeight, float rotation)
         : base(lineWeight, rotation)
      {
         _rectangle = rectangle ?? throw new ArgumentNullException(nameof(rectangle));
      }

      private Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
      {
         return new EllipseGeometry(new Point(left, top), selectionMargin, selectionMargin);
      }

      private double GetAdjustment(Rect boundingBox)
      {
         // Scaling by the shorter side keeps the snip proportional on both edges: CornerSize 0.25
         // on a 200×80 box gives 0.25 × 80 = 20.
         return _rectangle.CornerSize * Math.Min(boundingBox.Width, boundingBox.Height);
      }

      public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         double selectionMargin = geometryPackage.ResizeGizmoSize;
         double cornerSize = GetAdjustment(boundingBox);
         // The handle sits on the top edge where the snip begins; with Right at 200 and a snip of
         // 20 it is centred at x = 180.
         return GetAdjustmentPointGeometry(boundingBox.Right - cornerSize, boundingBox.Top, selectionMargin);
      }

      public override Geometry MakeGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         double cornerSize = GetAdjustment(boundingBox);

         Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
         geometry = SnipCorner(geometry, boundingBox, cornerSize, Corner.TopRight);

         geometry = AddOutline(geometry);
         geometry = AddSelectionPoints(geometry, geometryPackage);
         geometry = AddAdjustmentPoints(geometry, geometryPackage);

         // Assigned after every addition, so the transform covers the outline and all handles in
         // the returned geometry.
         geometry.Transform = GetTransforms(geometryPackage);
         return geometry;
      }
   }
}
