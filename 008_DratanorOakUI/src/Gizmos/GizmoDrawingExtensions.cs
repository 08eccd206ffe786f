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
        /// screen at any zoom. Without a pen the dot is outlined in the selection colour, one
        /// hairline wide.
        /// </summary>
        public static void DrawGizmoSelectionDot(this DrawingContext drawingContext, Point center, Pen pen = null, double hairline = 1)
        {
            pen ??= new Pen(GizmoBrushes.SelectionOutline, hairline);
            var radius = 3 * hairline;
            drawingContext.DrawEllipse(Brushes.White, pen, center, radius, radius);
        }

        /// <summary>
        /// Fills the bounds with a practically invisible brush, so the whole area takes mouse hits.
        /// </summary>
        public static void DrawTransparentBackgroundRectangle(this DrawingContext drawingContext, Rect bounds, double hairline)
        {
            drawingContext.DrawRectangle(GizmoBrushes.AlmostTransparentBrush, null, bounds);
        }

        /// <summary>
        /// Shades a highlighted element and outlines it one hairline wide, the stroke on pixel
        /// centres.
        /// </summary>
        public static void DrawGizmoHighlightRectangle(this DrawingContext drawingContext, Rect bounds, double hairline)
        {
            var rect = bounds;
            rect.Offset(hairline / 2, hairline / 2);
            drawingContext.DrawRectangle(GizmoBrushes.HighlightBackground, new Pen(GizmoBrushes.HighlightOutline, hairline), rect);
        }

        /// <summary>
        /// Shades a selected element, outlines it one hairline wide and marks its corners with
        /// selection dots.
        /// </summary>
        public static void DrawGizmoSelectionRectangle(this DrawingContext drawingContext, Rect bounds, double hairline)
        {
            var pen = new Pen(GizmoBrushes.SelectionOutline, hairline);
            var rect = bounds;
            rect.Offset(hairline / 2, hairline / 2);
            drawingContext.DrawRectangle(GizmoBrushes.SelectionBackground, pen, rect);

            drawingContext.DrawGizmoSelectionDot(rect.TopLeft, pen, hairline);
            drawingContext.DrawGizmoSelectionDot(rect.TopRight, pen, hairline);
            drawingContext.DrawGizmoSelectionDot(rect.BottomRight, pen, hairline);
            drawingContext.DrawGizmoSelectionDot(rect.BottomLeft, pen, hairline);
        }
    }
}
