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
        public static System.Drawing.Color Convert(this global::Grunt.Chromatics.Color color) =>
            System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

        public static RectangleF Convert(this Rectangle rectangle) =>
            new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);

        public static PointF Convert(this Point point) => new PointF((float)point.X, (float)point.Y);

        public static System.Drawing.Drawing2D.LineCap Convert(this LineCap lineCap) => lineCap switch
        {
            LineCap.Square => System.Drawing.Drawing2D.LineCap.Square,
            LineCap.Round => System.Drawing.Drawing2D.LineCap.Round,
            _ => System.Drawing.Drawing2D.LineCap.Flat,
        };
    }
}
