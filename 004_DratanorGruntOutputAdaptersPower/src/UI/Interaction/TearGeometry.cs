/*
 * Builds the geometry for a teardrop shape whose tail points toward the top-right, plus one handle
 * that controls the tail length. The body is a large elliptical arc from the right midpoint around
 * to the top midpoint. Two cubic Bézier curves then run out to the tail tip and back. TailLength
 * sets both the tip and the handle position. The figure then goes through the base class's
 * outline, selection-point and adjustment-point steps before the transform is set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   internal sealed class TearGeometry : RotatableOutlineGeometry
   {
      private readonly Tear _tear;

      public TearGeometry(Tear tear, float lineWeight, float rotation)
         : base(lineWeight, rotation)
      {
         _tear = tear ?? throw new ArgumentNullException(nameof(tear));
      }

      private Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
      {
         return new EllipseGeometry(new Point(left, top), selectionMargin, selectionMargin);
      }

      public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;
         double selectionMargin = geometryPackage.ResizeGizmoSize;
         // The handle sits on the top edge at the tip's x: on a 100-wide box, TailLength 1 gives x
         // = 100 and 0.5 gives x = 75.
         return GetAdjustmentPointGeometry(boundingBox.Left + boundingBox.Width * 0.5 * (1 + _tear.TailLength),
                                           boundingBox.Top,
                                           selectionMargin);
      }

      public override Geometry MakeGeometry(GeometryPackage geometryPackage)
      {
         Rect boundingBox = geometryPackage.BoundingBox;

         double halfWidth = boundingBox.Width / 2;
         double halfHeight = boundingBox.Height / 2;
         Point point1 = new Point(boundingBox.Left + halfWidth, boundingBox.Top);
         Point point5 = new Point(boundingBox.Right, boundingBox.Top + halfHeight);

         // Tail tip: TailLength 0 puts it at the box centre and 1 at the top-right corner. With a
         // 100×80 box at the origin and TailLength 0.5, the tip is at (75, 20).
         Point point2 = new Point(boundingBox.Left + halfWidth * (1 + _tear.TailLength),
                                  boundingBox.Top + halfHeight * (1 - _tear.TailLength));

         // The control points lie halfway toward the tip along the top and right edges; with
         // TailLength 1 on that box they are (75, 0) and (100, 20).
         Point p3 = new Point(boundingBox.Left + halfWidth * (1 + _tear.TailLength / 2),
                              boundingBox.Top);
         Point p4 = new Point(boundingBox.Right, boundingBox.Top + halfHeight * (1 - _tear.TailLength / 2));

         PathSegment[] segments =
         {
            new ArcSegment
            {
               // A large clockwise arc from the right midpoint covers three quarters of the
               // ellipse, passing the bottom and left before ending at the top midpoint.
               IsLargeArc = true,
               Point = point1,
               Size = new Size(halfWidth, halfHeight),
               SweepDirection = SweepDirection.Clockwise
            },
            new BezierSegment(point1, p3, point2, true),
            new BezierSegment(point2, p4, point5, true)
         };

         // The figure is closed, so the second curve's end at point5 joins back to the arc's
         // start.
         Geometry geometry =
            new PathGeometry(new[] { new PathFigure(point5, segments, true) });

         geometry = AddOutline(geometry);
         geometry = AddSelectionPoints(geometry, geometryPackage);
         geometry = AddAdjustmentPoints(geometry, geometryPackage);
         // Assigned after all parts are added so that they all share one transform.
         geometry.Transform = GetTransforms(geometryPackage);

         return geometry;
      }
   }
}
