/*
 * Builds the geometry of a half frame. It starts from a right triangle over the top-left corner of
 * the bounding box and cuts out a full-size rectangle offset from that corner, leaving a band
 * along the top and left edges. Both offsets come from GetAdjustment as fractions of the box's
 * smaller side. The same values place the two adjustment handles, so the cut and the handles move
 * together.
 */
using System;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
  internal sealed class HalfFrameGeometry : RectangleBaseGeometry
  {
    private readonly HalfFrame _halfFrame;

    public HalfFrameGeometry(HalfFrame halfFrame, float lineWeight, float rotation)
      : base(lineWeight, rotation)
    {
      _halfFrame = halfFrame ?? throw new ArgumentNullException(nameof(halfFrame));
    }

    private Geometry GetAdjustmentPointGeometry(double left, double top, double selectionMargin)
    {
      var point = new Point(left, top);
      return new EllipseGeometry(point, selectionMargin, selectionMargin);
    }

    /// <summary>
    /// Scales both thickness fractions by the smaller side. For a 100 by 50 box with
    /// LeftFrameThickness 0.2 and TopFrameThickness 0.4, this gives (10, 20).
    /// </summary>
    private (double, double) GetAdjustment(Rect boundingBox)
    {
      var smallerDimension = Math.Min(boundingBox.Width, boundingBox.Height);
      var xAdjustment = _halfFrame.LeftFrameThickness * smallerDimension;
      var yAdjustment = _halfFrame.TopFrameThickness * smallerDimension;

      return (xAdjustment, yAdjustment);
    }

    public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
    {
      var boundingBox = geometryPackage.BoundingBox;
      var size = geometryPackage.ResizeGizmoSize;
      var (xAdjustment, yAdjustment) = GetAdjustment(boundingBox);
      // The first handle sits on the top edge, shifted by yAdjustment along X. The second sits on
      // the left edge, shifted by xAdjustment along Y. These match the offsets of the rectangle
      // cut out in MakeGeometry.
      var first = GetAdjustmentPointGeometry(
        boundingBox.Left + yAdjustment,
        boundingBox.Top,
        size);

      var second = GetAdjustmentPointGeometry(
        boundingBox.Left,
        boundingBox.Top + xAdjustment,
        size);

      return Geometry.Combine(first, second, GeometryCombineMode.Union, Transform.Identity);
    }

    public override Geometry MakeGeometry(GeometryPackage geometryPackage)
    {
      var boundingBox = geometryPackage.BoundingBox;
      var (xAdjustment, yAdjustment) = GetAdjustment(boundingBox);

      // The closed path through TopLeft, TopRight and BottomLeft forms the triangle that the band
      // is cut from.
      var firstLineSegment = new LineSegment(boundingBox.TopRight, true);
      var secondLineSegment = new LineSegment(boundingBox.BottomLeft, true);
      var pathFigure = new PathFigure(
        boundingBox.TopLeft,
        new[] { firstLineSegment, secondLineSegment },
        true);

      Geometry geometry = new PathGeometry(new[] { pathFigure });
      // Full width and height carry the rectangle past the triangle's diagonal, so everything
      // right of and below its corner is removed. With the numbers above, that corner sits at
      // (Left + 20, Top + 10).
      Geometry innerRectangle = new System.Windows.Media.RectangleGeometry(
        new Rect(boundingBox.Left + yAdjustment,
                 boundingBox.Top + xAdjustment,
                 boundingBox.Width,
                 boundingBox.Height));

      geometry = Geometry.Combine(geometry, innerRectangle, GeometryCombineMode.Exclude, Transform.Identity);

      geometry = AddOutline(geometry);
      geometry = AddSelectionPoints(geometry, geometryPackage);
      geometry = AddAdjustmentPoints(geometry, geometryPackage);
      // The transform is set last so that the handles rotate with the band.
      geometry.Transform = GetTransforms(geometryPackage);
      return geometry;
    }
  }
}
