/*
 * Builds a selectable outline for an elbow connector line. It uses the line's own position, size,
 * flips and rotation rather than the package's bounding box. The connector definition supplies the
 * path points, giving either a four-point route through two middle points or a three-point route
 * through one. The open path is widened into a band, and when the line is selected it also gets
 * circles at both ends. The result is rotated about the line's centre, and no adjustment handles
 * are offered.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.PowerPoint.Augmentation.Shapes.Lines;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
   public class StraightElbowConnectorGeometry : IGeometry
   {
      private readonly StraightElbowConnector _lineDefinition;
      private readonly ILine _line;

      public StraightElbowConnectorGeometry(ILine elbowConnector, StraightElbowConnector lineDefinition)
      {
         _line = elbowConnector ?? throw new ArgumentNullException(nameof(elbowConnector));
         _lineDefinition = lineDefinition ?? throw new ArgumentNullException(nameof(lineDefinition));
      }

      /// <summary>
      /// Open polyline Start → MiddleNearStart → MiddleNearEnd → End, used when the definition
      /// reports an adjustment point.
      /// </summary>
      private PathGeometry GetAdjustmentPointBasedElbowGeometry(ConnectorPoints pts)
      {
        var line2 = new LineSegment(pts.MiddleNearStart, true);
        var line3 = new LineSegment(pts.MiddleNearEnd, true);
        var line4 = new LineSegment(pts.End, true);
        var figure = new PathFigure(pts.Start, new[]{ line2, line3, line4}, false);
        return  new PathGeometry(new[] { figure });
      }

      /// <summary>
      /// Open polyline Start → Middle → End, used when there is no adjustment point.
      /// </summary>
      private Geometry GetConnectedElbowGometry(ConnectorPoints pts)
      {
        var line2 = new LineSegment(pts.Middle, true);
        var line3 = new LineSegment(pts.End, true);
        var figure = new PathFigure(pts.Start, new[]{ line2, line3}, false);
        return  new PathGeometry(new[] { figure });
      }

      /// <summary>
      /// Connectors of this kind expose no adjustment handles.
      /// </summary>
      public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
      {
         return Geometry.Empty;
      }

      public Geometry MakeGeometry(GeometryPackage geometryPackage)
      {
        float left     = _line.Left;
        float top      = _line.Top;
        float width    = _line.Width;
        float height   = _line.Height;
        // The flips are passed to the definition, so it places Start and End on the correct
        // corners of the line's box.
        var points = _lineDefinition.GetPoints(_line.HorizontalFlip, _line.VerticalFlip, left, top, width, height);
        Geometry geometry;
        if (points.HasAdjustmentPoint)
           geometry = GetAdjustmentPointBasedElbowGeometry(points);
        else
           geometry = GetConnectedElbowGometry(points);
        // A null thickness counts as 0, so even a line without a set weight gets a band 12 units
        // wide.
        var thickness = _line.LineFormat.Thickness ?? 0;
        // The pen width is the line thickness plus 12, so the band reaches thickness/2 + 6 on each
        // side; a thickness of 2 gives a width of 14 and 7 per side. The brush colour has no
        // effect on the widened shape.
        var widenedPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, thickness + 12);
        var widenedPath = geometry.GetWidenedPathGeometry(widenedPen);

        // Adjust endpoints for proper selection geometry for the rotate gizmo, which is positioned based on the geometry's bounding box
        if (geometryPackage.SelectionState != ObjectSelectionState.NotSelected)
        {
          // The end circles use ResizeGizmoSize as their radius and are merged into the band.
          double margin = geometryPackage.ResizeGizmoSize;
          var startGeom = new EllipseGeometry(points.Start, margin, margin);
          var endGeom = new EllipseGeometry(points.End, margin, margin);

          widenedPath = Geometry.Combine(startGeom, widenedPath, GeometryCombineMode.Union, Transform.Identity);
          widenedPath = Geometry.Combine(endGeom, widenedPath, GeometryCombineMode.Union, Transform.Identity);
        }

        // The rotation centre is the middle of the line's box; Left 100 and Width 50 give centerX
        // 125.
        var angle = _line.Rotation;
        var centerX      = left + width / 2;
        var centerY      = top + height / 2;

        widenedPath.Transform = new RotateTransform(angle, centerX, centerY);

        return widenedPath;
      }
   }
}
