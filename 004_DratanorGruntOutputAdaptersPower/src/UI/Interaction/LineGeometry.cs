using System;
using System.Windows.Media;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// Hit-test geometry for a straight line, built from the line's own position and size as the
    /// elbow connectors' are: the segment widened so a thin line can be clicked, with its end point
    /// handles while it is selected, rotated about the line's centre.
    /// </summary>
    public sealed class LineGeometry : IGeometry
    {
        private readonly ILine _line;
        private readonly Dratanor.PowerPoint.Augmentation.Shapes.Lines.Line _lineDefinition;

        public LineGeometry(ILine line, Dratanor.PowerPoint.Augmentation.Shapes.Lines.Line lineDefinition)
        {
            _line = line ?? throw new ArgumentNullException(nameof(line));
            _lineDefinition = lineDefinition ?? throw new ArgumentNullException(nameof(lineDefinition));
        }

        public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage) => Geometry.Empty;

        public Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            float left = _line.Left;
            float top = _line.Top;
            float width = _line.Width;
            float height = _line.Height;
            var points = _lineDefinition.GetPoints(_line.HorizontalFlip, _line.VerticalFlip, left, top, width, height);
            Geometry geometry = new System.Windows.Media.LineGeometry(points.Start, points.End);
            var thickness = _line.LineFormat.Thickness ?? 0;
            var widenedPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, thickness + 12);
            Geometry widenedPath = geometry.GetWidenedPathGeometry(widenedPen);

            if (geometryPackage.SelectionState != ObjectSelectionState.NotSelected)
            {
                double margin = geometryPackage.ResizeGizmoSize;
                widenedPath = Geometry.Combine(new EllipseGeometry(points.Start, margin, margin), widenedPath, GeometryCombineMode.Union, Transform.Identity);
                widenedPath = Geometry.Combine(new EllipseGeometry(points.End, margin, margin), widenedPath, GeometryCombineMode.Union, Transform.Identity);
            }

            widenedPath.Transform = new RotateTransform(_line.Rotation, left + width / 2, top + height / 2);

            return widenedPath;
        }
    }
}
