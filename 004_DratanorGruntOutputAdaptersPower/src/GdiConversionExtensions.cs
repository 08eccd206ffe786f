/*
 * Converts the drawing primitives used by the elements (colours, rectangles, points, brushes,
 * pens, hatch styles and line caps) into System.Drawing types. Unknown enum values fall back to a
 * default style rather than throwing. The brushes and pens returned are new GDI+ objects, which
 * the caller must dispose.
 */
using System.Drawing;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Point = Dratanor.Library.Geometry.Point;
using Rectangle = Dratanor.Library.Geometry.Rectangle;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    /// <summary>
    /// Turns the elements' colours, geometry and line caps into their GDI+ counterparts for the GDI
    /// renderers.
    /// </summary>
    public static class GdiConversionExtensions
    {
        /// <summary>
        /// The channels are passed in ARGB order, so the alpha is kept.
        /// </summary>
        public static System.Drawing.Color Convert(this global::Grunt.Chromatics.Color color) =>
            System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

        /// <summary>
        /// The doubles are narrowed to float, so values beyond about seven significant digits lose
        /// precision.
        /// </summary>
        public static RectangleF Convert(this Rectangle rectangle) =>
            new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);

        public static PointF Convert(this Point point) => new PointF((float)point.X, (float)point.Y);

        /// <summary>
        /// A hatch brush becomes a GDI+ hatch of its style and colours; any other brush fills with
        /// its colour.
        /// </summary>
        public static System.Drawing.Brush ConvertToBrush(this Dratanor.Elements.Primitives.IBrush brush) => brush switch
        {
            Dratanor.Elements.Primitives.HatchBrush hatch => new System.Drawing.Drawing2D.HatchBrush(hatch.Style.Convert(), hatch.ForegroundColor.Convert(), hatch.BackgroundColor.Convert()),
            Dratanor.Elements.Primitives.SolidColorBrush solid => new SolidBrush(solid.Color.Convert()),
            _ => new SolidBrush(brush.BackgroundColor.Convert()),
        };

        /// <summary>
        /// Only the colour and thickness are carried over; caps and dash style keep the GDI+
        /// defaults.
        /// </summary>
        public static System.Drawing.Pen ConvertToPen(this Dratanor.Elements.Primitives.Pen pen) =>
            new System.Drawing.Pen(pen.Color.Convert(), (float)pen.Thickness);

        /// <summary>
        /// Styles without their own arm, including any added later, map to Horizontal.
        /// </summary>
        public static System.Drawing.Drawing2D.HatchStyle Convert(this Dratanor.Elements.Primitives.HatchStyle hatchStyle) => hatchStyle switch
        {
            Dratanor.Elements.Primitives.HatchStyle.Vertical => System.Drawing.Drawing2D.HatchStyle.Vertical,
            Dratanor.Elements.Primitives.HatchStyle.ForwardDiagonal => System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal,
            Dratanor.Elements.Primitives.HatchStyle.BackwardDiagonal => System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal,
            _ => System.Drawing.Drawing2D.HatchStyle.Horizontal,
        };

        /// <summary>
        /// Flat, and any value not listed, maps to Flat.
        /// </summary>
        public static System.Drawing.Drawing2D.LineCap Convert(this LineCap lineCap) => lineCap switch
        {
            LineCap.Square => System.Drawing.Drawing2D.LineCap.Square,
            LineCap.Round => System.Drawing.Drawing2D.LineCap.Round,
            _ => System.Drawing.Drawing2D.LineCap.Flat,
        };
    }
}
