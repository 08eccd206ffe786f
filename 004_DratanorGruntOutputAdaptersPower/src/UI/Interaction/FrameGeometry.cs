/*
 * Builds the geometry of a frame shape. It takes the bounding box and removes an inner rectangle
 * inset on every side by FrameThickness times the box's smaller side. The result then goes through
 * the base class's outline, selection point and adjustment point steps before the rotation
 * transform is set. A single adjustment handle sits on the top edge at the X of the inner border.
 */
using System;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
  internal sealed class FrameGeometry : RotatableOutlineGeometry
  {
    private readonly Frame _frame;

    public FrameGeometry(Frame frame, float lineWeight, float rotation)
      : base(lineWeight, rotation)
    {
      _frame = frame ?? throw new ArgumentNullException(nameof(frame));
    }

    private Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
    {
      var point = new Point(left, top);
      return new EllipseGeometry(point, selectionMargin, selectionMargin);
    }

    public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
    {
      var boundingBox = geometryPackage.BoundingBox;
      var size = geometryPackage.ResizeGizmoSize;
      // Uses the same inset as MakeGeometry, so the handle follows the inner edge. A 200 by 100
      // box with FrameThickness 0.1 puts the handle 10 units right of the left edge.
      var smallerDimension = Math.Min(boundingBox.Width, boundingBox.Height);
      var xAdjustment = _frame.FrameThickness * smallerDimension;
      return GetAdjustmentPointGeometry(
        boundingBox.Left + xAdjustment,
        boundingBox.Top,
        size);
    }
    public override Geometry MakeGeometry(GeometryPackage geometryPackage)
    {
      var boundingBox = geometryPackage.BoundingBox;
      Geometry geometry = new System.Windows.Media.RectangleGeometry(boundingBox);
      var smallerDimension = boundingBox.Height > boundingBox.Width ? boundingBox.Width : boundingBox.Height;
      // With a 200 by 100 box and FrameThickness 0.1, the inset is 10. That leaves a 180 by 80
      // hole and a band 10 units wide on every side.
      var thickness = _frame.FrameThickness * smallerDimension;
      Geometry innerRectangle = new System.Windows.Media.RectangleGeometry(
        new Rect(boundingBox.Left + thickness,
                 boundingBox.Top + thickness,
                 boundingBox.Width - thickness * 2,
                 boundingBox.Height - thickness * 2));
      geometry = Geometry.Combine(geometry, innerRectangle, GeometryCombineMode.Exclude, Transform.Identity);

      geometry = AddOutline(geometry);
      geometry = AddSelectionPoints(geometry, geometryPackage);
      geometry = AddAdjustmentPoints(geometry, geometryPackage);
      // The transform is set after all additions so that the handles rotate with the band.
      geometry.Transform = GetTransforms(geometryPackage);
      return geometry;
    }
  }
}
