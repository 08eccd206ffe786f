/*
 * Turns vector-path figures into GDI+ path geometry and measures them. DrawFigure appends each
 * supported segment to a GraphicsPath as a line or a cubic Bézier. It raises quadratic curves to
 * cubic form and splits arcs into the Béziers that ArcToBezier returns. PointsInFigure yields the
 * defining points of the same segment kinds, and SizeOfFigure takes the larger side of their
 * bounding rectangle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Point = Dratanor.Library.Geometry.Point;
using Rectangle = Dratanor.Library.Geometry.Rectangle;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    internal static class FigureRenderer
    {
        public static void DrawFigure(GraphicsPath gp, Figure f)
        {
            // Starting a new figure keeps this figure from being joined to whatever the path
            // already holds; segment types not matched below are skipped silently.
            gp.StartFigure();
            foreach (var segment in f.Segments)
            {
                switch (segment)
                {
                case LineSegment s:
                    gp.AddLine(Convert(s.StartPoint), Convert(s.EndPoint));
                    break;
                case BezierSegment s:
                    gp.AddBezier(Convert(s.StartPoint),
                                 Convert(s.ControlPoint1),
                                 Convert(s.ControlPoint2),
                                 Convert(s.EndPoint));
                    break;
                case QuadraticBezierSegment s:
                    // Degree elevation places each cubic control point two thirds of the way from
                    // an endpoint to the quadratic control point. For example, start (0,0),
                    // control (3,3) and end (6,0) give cubic controls (2,2) and (4,2).
                    var bezier = new
                    {
                        Start = s.StartPoint,
                        Control1 = new Point(s.ControlPoint.X * 2.0 / 3.0 + s.StartPoint.X * 1.0 / 3.0,
                                             s.ControlPoint.Y * 2.0 / 3.0 + s.StartPoint.Y * 1.0 / 3.0),
                        Control2 = new Point(s.ControlPoint.X * 2.0 / 3.0 + s.EndPoint.X * 1.0 / 3.0,
                                             s.ControlPoint.Y * 2.0 / 3.0 + s.EndPoint.Y * 1.0 / 3.0),
                        End = s.EndPoint
                    };
                    gp.AddBezier(Convert(bezier.Start), Convert(bezier.Control1), Convert(bezier.Control2), Convert(bezier.End));
                    break;
                case ArcSegment s:
                    foreach (var b in s.ArcToBezier())
                        gp.AddBezier(Convert(b.StartPoint), Convert(b.ControlPoint1), Convert(b.ControlPoint2), Convert(b.EndPoint));
                    break;
                }
            }

            // Open figures stay unclosed, so no segment runs from the last point back to the
            // first.
            if (f.IsClosed)
                gp.CloseFigure();
        }

        /// <summary>
        /// Control points are included, and a quadratic curve yields its single control point
        /// rather than the elevated pair that DrawFigure uses.
        /// </summary>
        public static IEnumerable<Point> PointsInFigure(Figure figure)
        {
            foreach (var s in figure.Segments)
                switch (s)
                {
                case LineSegment ls:
                    yield return ls.StartPoint;
                    yield return ls.EndPoint;
                    break;
                case BezierSegment bs:
                    yield return bs.StartPoint;
                    yield return bs.ControlPoint1;
                    yield return bs.ControlPoint2;
                    yield return bs.EndPoint;
                    break;
                case QuadraticBezierSegment qbs:
                    yield return qbs.StartPoint;
                    yield return qbs.ControlPoint;
                    yield return qbs.EndPoint;
                    break;
                case ArcSegment arc:
                    foreach (var b in arc.ArcToBezier())
                    {
                        yield return b.StartPoint;
                        yield return b.ControlPoint1;
                        yield return b.ControlPoint2;
                        yield return b.EndPoint;
                    }

                    break;
                }
        }

        public static double SizeOfFigure(Figure figure)
        {
            var bounds = Rectangle.From(PointsInFigure(figure).ToArray());
            // The bounds include control points, so a curve can measure larger than the shape it
            // draws; for example, points (0,0) and (10,4) give 10.
            return System.Math.Max(bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Coordinates are narrowed from double to float for GDI+.
        /// </summary>
        private static PointF Convert(Point point) => new PointF((float) point.X, (float) point.Y);
    }
}
