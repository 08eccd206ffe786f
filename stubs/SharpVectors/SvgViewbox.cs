// Stand-in for SharpVectors' SvgViewbox (SharpVectors.Converters.Wpf, not served): a Viewbox that
// shows the SVG file its Source names. It draws the basic shapes (path, rect, circle, ellipse,
// line, polyline, polygon, nested groups) with their fill, stroke and stroke width; transforms,
// gradients, text and styles are not read.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Path = System.Windows.Shapes.Path;
using System.Xml.Linq;

namespace SharpVectors.Converters
{
    public class SvgViewbox : Viewbox
    {
        private Uri _source;

        public Uri Source
        {
            get => _source;
            set
            {
                _source = value;
                Child = value == null ? null : Load(XDocument.Load(value.IsFile ? value.LocalPath : value.ToString()).Root);
            }
        }

        private static Canvas Load(XElement svg)
        {
            var canvas = new Canvas();
            var viewBox = ((string)svg.Attribute("viewBox"))?.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(ParseNumber).ToArray();
            if (viewBox?.Length == 4)
            {
                canvas.Width = viewBox[2];
                canvas.Height = viewBox[3];
                canvas.RenderTransform = new TranslateTransform(-viewBox[0], -viewBox[1]);
            }
            else
            {
                canvas.Width = ParseLength(svg.Attribute("width"));
                canvas.Height = ParseLength(svg.Attribute("height"));
            }

            AddShapes(canvas, svg, Brushes.Black, null, 1);
            return canvas;
        }

        /// <summary>
        /// Fill, stroke and stroke width are inherited from the enclosing groups, as in SVG.
        /// </summary>
        private static void AddShapes(Canvas canvas, XElement parent, Brush fill, Brush stroke, double strokeWidth)
        {
            foreach (var element in parent.Elements())
            {
                var elementFill = ParseBrush(element.Attribute("fill"), fill);
                var elementStroke = ParseBrush(element.Attribute("stroke"), stroke);
                var elementStrokeWidth = element.Attribute("stroke-width") is { } width ? ParseLength(width) : strokeWidth;

                if (element.Name.LocalName == "g")
                {
                    AddShapes(canvas, element, elementFill, elementStroke, elementStrokeWidth);
                    continue;
                }

                var geometry = CreateGeometry(element);
                if (geometry == null)
                {
                    continue;
                }

                canvas.Children.Add(new Path
                {
                    Data = geometry,
                    Fill = elementFill,
                    Stroke = elementStroke,
                    StrokeThickness = elementStrokeWidth
                });
            }
        }

        private static Geometry CreateGeometry(XElement element)
        {
            double Number(string name) => ParseLength(element.Attribute(name));

            switch (element.Name.LocalName)
            {
                case "path":
                    return Geometry.Parse((string)element.Attribute("d") ?? string.Empty);
                case "rect":
                    // A missing ry is read as 0 here, whereas SVG, which SharpVectors follows,
                    // makes a missing ry equal to rx.
                    return new RectangleGeometry(new Rect(Number("x"), Number("y"), Number("width"), Number("height")), Number("rx"), Number("ry"));
                case "circle":
                    return new EllipseGeometry(new Point(Number("cx"), Number("cy")), Number("r"), Number("r"));
                case "ellipse":
                    return new EllipseGeometry(new Point(Number("cx"), Number("cy")), Number("rx"), Number("ry"));
                case "line":
                    return new LineGeometry(new Point(Number("x1"), Number("y1")), new Point(Number("x2"), Number("y2")));
                case "polyline":
                case "polygon":
                    var values = ((string)element.Attribute("points") ?? string.Empty)
                        .Split(new[] { ' ', ',', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(ParseNumber).ToArray();
                    if (values.Length < 4)
                    {
                        return null;
                    }

                    var points = Enumerable.Range(0, values.Length / 2).Select(i => new Point(values[2 * i], values[2 * i + 1])).ToArray();
                    var figure = new PathFigure(points[0], points.Skip(1).Select(p => (PathSegment)new LineSegment(p, true)), element.Name.LocalName == "polygon");
                    return new PathGeometry(new[] { figure });
                default:
                    return null;
            }
        }

        private static Brush ParseBrush(XAttribute attribute, Brush inherited)
        {
            var value = ((string)attribute)?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return inherited;
            }

            if (value == "none" || value == "transparent")
            {
                return null;
            }

            // A colour that BrushConverter cannot read, such as a url(#id) gradient reference or
            // currentColor, throws here, whereas SharpVectors draws it.
            return (Brush)new BrushConverter().ConvertFromInvariantString(value);
        }

        private static double ParseLength(XAttribute attribute)
        {
            var value = ((string)attribute)?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            // Only a px suffix is stripped; other units such as pt or mm, and percentages, make
            // double.Parse throw a FormatException, whereas SharpVectors converts them.
            return ParseNumber(value.EndsWith("px", StringComparison.Ordinal) ? value.Substring(0, value.Length - 2) : value);
        }

        private static double ParseNumber(string value) => double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
