namespace Dratanor.Oak.UI.Gizmos
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Drawing helpers the gizmos share.
    /// </summary>
    public static class GizmoDrawingExtensions
    {
        /// <summary>
        /// Marks an end of a selected line with a white dot outlined by the pen, the same size on
        /// screen at any zoom.
        /// </summary>
        public static void DrawGizmoSelectionDot(this DrawingContext drawingContext, Point center, Pen pen, double hairline)
        {
            var radius = 3 * hairline;
            drawingContext.DrawEllipse(Brushes.White, pen, center, radius, radius);
        }
    }
}
