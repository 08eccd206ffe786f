/*
 * Builds the geometry of an isosceles triangle with its base along the bottom edge of the bounding
 * box. The apex lies on the top edge at TopPosition, measured as a fraction of the box width from
 * its left side. The same apex X places the single adjustment handle. The shape goes through the
 * base class's outline, selection and adjustment steps before its rotation transform is set.
 */
using System;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
  internal class IsoscelesTriangleGeometry : RotatableOutlineGeometry
  {
    private readonly IsoscelesTriangle _triangle;

    public IsoscelesTriangleGeometry(IsoscelesTriangle triangle, float lineWeight, float rotation)
      : base(lineWeight, rotation)
    {
      _triangle = triangle ?? throw new ArgumentNullException(nameof(triangle));
    }

    private Geometry GetAdjustmentPointGeometry(double start, double top, double selectionMargin)
    {
      var point = new Point(start, top);
      return new EllipseGeometry(point, selectionMargin, selectionMargin);
    }

    public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
    {
      var boundingBox = geometryPackage.BoundingBox;
      var size = geometryPackage.ResizeGizmoSize;
      // For a box at left 10 that is 120 wide, with TopPosition 0.5, the handle lands at X 70 on
      // the top edge, exactly on the apex.
      var xAdjustment = boundingBox.Left + _triangle.TopPosition * boundingBox.Width;
      return GetAdjustmentPointGeometry(
        xAdjustment,
        boundingBox.Top,
        size);
    }
    public override Geometry MakeGeometry(GeometryPackage geometryPackage)
    {
      var boundingBox = geometryPackage.BoundingBox;
      var start = boundingBox.Left + _triangle.TopPosition * boundingBox.Width;
      var topPoint = new Point(start, boundingBox.Top);
      var firstLineSegment = new LineSegment(boundingBox.BottomRight, true);
      var secondLineSegment = new LineSegment(boundingBox.BottomLeft, true);
      // Closing the figure adds the third side, from the bottom-left corner back to the apex.
      var pathFigure = new PathFigure(
        topPoint,
        new[] { firstLineSegment, secondLineSegment },
        true);
      Geometry geometry = new PathGeometry(new[] { pathFigure });
      geometry = AddOutline(geometry);
      geometry = AddSelectionPoints(geometry, geometryPackage);
      geometry = AddAdjustmentPoints(geometry, geometryPackage);
      geometry.Transform = GetTransforms(geometryPackage);
      return geometry;
    }
  }
}
