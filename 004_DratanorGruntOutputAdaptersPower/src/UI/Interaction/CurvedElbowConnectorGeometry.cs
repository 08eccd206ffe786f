/*
 * Builds the WPF geometry for a curved elbow connector line. MakeGeometry asks the connector
 * definition for a start point, an end point and an optional adjustment point, using the line's
 * bounds and flips. It then draws either a two-segment curve through the adjustment point or a
 * single curve from start to end. That path is widened into a band, circles are added at both ends
 * when the line is selected, and the result is rotated about the centre of the line's bounds. Both
 * curve builders take the same bounds and choose control points by which way the end lies from the
 * start.
 */
using System;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.PowerPoint.Augmentation.Shapes.Lines;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
  public class CurvedElbowConnectorGeometry : IGeometry
  {
    private readonly CurvedElbowConnector _lineDefinition;
    private readonly ILine _line;

    public CurvedElbowConnectorGeometry(ILine line, CurvedElbowConnector lineDefinition)
    {
      _line = line ?? throw new ArgumentNullException(nameof(line));
      _lineDefinition = lineDefinition ?? throw new ArgumentNullException(nameof(lineDefinition));
    }

    /// <summary>
    /// Draws two cubic Béziers: one from the start to the adjustment point and one from the
    /// adjustment point to the end. The outer control points sit on the top or bottom edge, halfway
    /// to the adjustment point's X. The inner ones sit on the adjustment point's vertical line, a
    /// quarter of the height in from an edge. For left 0, width 100, top 0, height 80, adjustment X
    /// 40 and an end to the right of and below the start, the controls are (20,0), (40,20), (40,60)
    /// and (70,80).
    /// </summary>
    private Geometry GetAdjustmentPointBasedElbowGeometry(ConnectorPoints pts, float left, float top, float width, float height)
    {
      var right = left + width;
      var bottom = top + height;

      var start = pts.Start;
      var end = pts.End;
      var adjustment = pts.AdjustmentPoint;
      Point firstControlPoint;
      Point secondControlPoint;
      Point thirdControlPoint;
      Point fourthControlPoint;

      // Equal X or Y coordinates fall to the else branches, so a purely vertical or horizontal
      // connector is handled as running left or up.
      if (end.X > start.X)
      {
        if (end.Y > start.Y)
        {
          firstControlPoint = new Point(left + 0.5 * (adjustment.X - left), top);
          secondControlPoint = new Point(adjustment.X, top + 0.25 * height);
          thirdControlPoint = new Point(adjustment.X, bottom - 0.25 * height);
          fourthControlPoint = new Point(right - 0.5 * (right - adjustment.X), bottom);
        }
        else
        {
          firstControlPoint = new Point(left + 0.5 * (adjustment.X - left), bottom);
          secondControlPoint = new Point(adjustment.X, bottom - 0.25 * height);
          thirdControlPoint = new Point(adjustment.X, top + 0.25 * height);
          fourthControlPoint = new Point(right - 0.5 * (right - adjustment.X), top);
        }
      }
      else
      {
        if (end.Y > start.Y)
        {
          firstControlPoint = new Point(right - 0.5 * (right - adjustment.X), top);
          secondControlPoint = new Point(adjustment.X, top + 0.25 * height);
          thirdControlPoint = new Point(adjustment.X, bottom - 0.25 * height);
          fourthControlPoint = new Point(left + 0.5 * (adjustment.X - left), bottom);
        }
        else
        {
          firstControlPoint = new Point(right - 0.5 * (right - adjustment.X), bottom);
          secondControlPoint = new Point(adjustment.X, bottom - 0.25 * height);
          thirdControlPoint = new Point(adjustment.X, top + 0.25 * height);
          fourthControlPoint = new Point(left + 0.5 * (adjustment.X - left), top);
        }
      }

      var bezierFromStart = new BezierSegment(firstControlPoint, secondControlPoint, pts.AdjustmentPoint, true);
      var bezierToEnd = new BezierSegment(thirdControlPoint, fourthControlPoint, pts.End, true);

      var pathFigure = new PathFigure(pts.Start, new[] { bezierFromStart, bezierToEnd }, false);
      return new PathGeometry(new[] { pathFigure });
    }

    /// <summary>
    /// Draws one cubic Bézier from start to end. Its first control point sits mid-width on the top
    /// or bottom edge, and its second at mid-height on the right or left edge. With left 0, width
    /// 100, top 0, height 80 and an end to the right of and below the start, the controls are
    /// (50,0) and (100,40).
    /// </summary>
    private Geometry GetConnectedElbowGometry(ConnectorPoints pts, float left, float top, float width, float height)
    {
      var right = left + width;
      var bottom = top + height;
      var start = pts.Start;
      var end = pts.End;
      var adjustment = pts.AdjustmentPoint;
      Point firstControlPoint;
      Point secondControlPoint;

      if (end.X > start.X)
      {
        if (end.Y > start.Y)
        {
          firstControlPoint = new Point(left + 0.5 * width, top);
          secondControlPoint = new Point(right, top + 0.5 * height);
        }
        else
        {
          firstControlPoint = new Point(left + 0.5 * width, bottom);
          secondControlPoint = new Point(right, top + 0.5 * height);
        }
      }
      else if (end.Y > start.Y)
      {
        firstControlPoint = new Point(right - 0.5 * width, top);
        secondControlPoint = new Point(left, top + 0.5 * height);
      }
      else
      {
        firstControlPoint = new Point(right - 0.5 * width, bottom);
        secondControlPoint = new Point(left, top + 0.5 * height);
      }

      var bezierSegment = new BezierSegment(firstControlPoint, secondControlPoint, pts.End, true);
      var pathFigure = new PathFigure(pts.Start, new[] { bezierSegment }, false);
      return new PathGeometry(new[] { pathFigure });
    }

    /// <summary>
    /// Returns an empty geometry, so this connector contributes no adjustment handle shape.
    /// </summary>
    public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
    {
      return Geometry.Empty;
    }

    public Geometry MakeGeometry(GeometryPackage geometryPackage)
    {
      var left = _line.Left;
      var top = _line.Top;
      var width = _line.Width;
      var height = _line.Height;
      var points = _lineDefinition.GetPoints
      (
        _line.HorizontalFlip,
        _line.VerticalFlip,
        left,
        top,
        width,
        height
      );

      Geometry geometry;
      if (points.HasAdjustmentPoint)
      {
        geometry = GetAdjustmentPointBasedElbowGeometry(points, left, top, width, height);
      }
      else
      {
        geometry = GetConnectedElbowGometry(points, left, top, width, height);
      }
      // A missing thickness counts as zero. The extra 12 units widen the band by 6 on each side
      // beyond half the stroke, so the returned shape reaches past the drawn line even when the
      // line is very thin.
      var thickness = _line.LineFormat.Thickness ?? 0f;
      var widenedGeometry = geometry.GetWidenedPathGeometry(new Pen(Brushes.White, thickness + 12));

      // End circles with radius ResizeGizmoSize are unioned in for any state other than
      // NotSelected, which makes them part of the returned shape.
      if (geometryPackage.SelectionState != ObjectSelectionState.NotSelected)
      {
        var size = geometryPackage.ResizeGizmoSize;
        var endPoint = new EllipseGeometry(points.End, size, size);
        var startPoint = new EllipseGeometry(points.Start, size, size);

        widenedGeometry = Geometry.Combine(startPoint, widenedGeometry, GeometryCombineMode.Union, Transform.Identity);
        widenedGeometry = Geometry.Combine(endPoint, widenedGeometry, GeometryCombineMode.Union, Transform.Identity);
      }

      // Rotation is applied last, around the centre of the unrotated bounds, so the curve, band
      // and end circles all turn together.
      var rotation = _line.Rotation;
      var center_x = left + width / 2f;
      var center_y = top + height / 2f;
      widenedGeometry.Transform = new RotateTransform(rotation, center_x, center_y);

      return widenedGeometry;
    }
  }
}
