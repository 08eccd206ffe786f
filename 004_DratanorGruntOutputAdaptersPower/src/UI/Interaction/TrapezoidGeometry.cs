/*
 * Builds the geometry for a trapezoid whose bottom edge spans the full width and whose top edge is
 * inset on both sides. The inset is Skew times the shorter side of the bounding box. MakeGeometry
 * removes two triangles from the top corners of a rectangle, and one handle on the top edge marks
 * the left inset. The shape then goes through the base class's outline, selection-point and
 * adjustment-point steps before the transform is set.
 */
using System;
using Point = System.Windows.Point;
using System.Windows;
using System.Windows.Media;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   internal sealed class TrapezoidGeometry : RotatableOutlineGeometry
   {
      private readonly Trapezoid _trapezoid;

      public TrapezoidGeometry(Trapezoid trapezoid, float lineWeight, float rotation)
         : base(lineWeight, rotation)
      {
         _trapezoid = trapezoid ?? throw new ArgumentNullException(nameof(trapezoid));
      }

      /// <summary>
      /// Closed triangle top → right → left. The callers pass a bottom corner, a top corner and a
      /// point on the top edge, so each triangle is the sliver removed from one side.
      /// </summary>
      private PathGeometry CreateTrianglePath(Point left, Point top, Point right)
      {
         var line1 = new LineSegment(right, true);
         var line2 = new LineSegment(left, true);
         var figure = new PathFigure(top, new[] { line1, line2 }, true);
         return new PathGeometry(new[] { figure });
      }

      private Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
      {
         return new EllipseGeometry(new Point(left, top), selectionMargin, selectionMargin);
      }

      private double GetAdjustment(Rect boundingBox)
      {
         // A 200×100 box with Skew 0.25 gives an inset of 25, so the top edge runs from x 25 to
         // 175. Because the inset scales with the shorter side, it reaches half the width only
         // when Skew is 0.5 or more.
         return _trapezoid.Skew * Math.Min(boundingBox.Width, boundingBox.Height);
      }

      public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         double selectionMargin = geometryPackage.ResizeGizmoSize;
         double cornerSize = GetAdjustment(boundingBox);
         // The handle is centred on the top edge at the end of the left inset, at x = Left + 25 in
         // the example.
         return GetAdjustmentPointGeometry(boundingBox.Left + cornerSize, boundingBox.Top, selectionMargin);
      }

      public override Geometry MakeGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         double cornerSize = GetAdjustment(boundingBox);

         Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
         Geometry leftGeometry = CreateTrianglePath(boundingBox.BottomLeft,
                                                    boundingBox.TopLeft,
                                                    new Point(boundingBox.Left + cornerSize, boundingBox.Top));
         Geometry rightGeometry = CreateTrianglePath(boundingBox.BottomRight,
                                                     boundingBox.TopRight,
                                                     new Point(boundingBox.Right - cornerSize, boundingBox.Top));

         // Exclude subtracts each triangle from the rectangle, leaving the trapezoid.
         geometry = Geometry.Combine(geometry, leftGeometry, GeometryCombineMode.Exclude, Transform.Identity);
         geometry = Geometry.Combine(geometry, rightGeometry, GeometryCombineMode.Exclude, Transform.Identity);

         geometry = AddOutline(geometry);
         geometry = AddSelectionPoints(geometry, geometryPackage);
         geometry = AddAdjustmentPoints(geometry, geometryPackage);

         // Set after all additions so the outline and handles transform together.
         geometry.Transform = GetTransforms(geometryPackage);
         return geometry;
      }
   }
}
