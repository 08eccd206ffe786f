using System.Collections.Immutable;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources.V1;
using RemoteColor = Dratanor.WebApi.Models.RemoteResources.V1.Color;
using RemoteFillRule = Dratanor.WebApi.Models.RemoteResources.Primitives.FillRule;

namespace Grunt.ResourceTransformer.SharpVectors;

/// <summary>
/// Reads the SVG markup itself, as no SVG library is at hand: paths and the basic shapes, their
/// fill and stroke colours, opacities, fill rules and transforms, inherited through groups. Text,
/// embedded images, clip paths, masks and markers are not drawn; gradient and pattern paint is
/// drawn black.
/// </summary>
public sealed class SharpVectorsTransformer : ISvgTransformer
{
    private static readonly Regex s_number = new(@"[-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?", RegexOptions.Compiled);
    private static readonly Regex s_transform = new(@"(matrix|translate|scale|rotate|skewX|skewY)\s*\(([^)]*)\)", RegexOptions.Compiled);
    private static readonly ImmutableHashSet<string> s_notDrawn = ImmutableHashSet.Create(
        "defs", "clipPath", "mask", "symbol", "style", "title", "desc", "metadata", "text", "image",
        "linearGradient", "radialGradient", "pattern", "marker", "use", "filter");

    public VectorImage Transform(string svgContent, SvgTransformerOptions options)
    {
        var root = XDocument.Parse(svgContent).Root;
        if (root is null || root.Name.LocalName != "svg")
            throw new FormatException("The content is not an SVG document");

        var viewBox = Numbers(Attribute(root, "viewBox"));
        var width = Length(Attribute(root, "width")) ?? (viewBox.Length == 4 ? viewBox[2] : null);
        var height = Length(Attribute(root, "height")) ?? (viewBox.Length == 4 ? viewBox[3] : null);
        if (width is not > 0 || height is not > 0)
            throw new FormatException("The SVG document has no size");

        // The view box is mapped onto the document's size.
        var view = viewBox.Length == 4 && viewBox[2] > 0 && viewBox[3] > 0
            ? Affine.Scale(width.Value / viewBox[2], height.Value / viewBox[3]).Then(Affine.Translate(-viewBox[0], -viewBox[1]))
            : Affine.Identity;

        var units = ImmutableArray.CreateBuilder<VectorUnit>();
        Draw(root, Paint.Initial, view, options, units);
        return new VectorImage(RemoteResourceType.Logo, height.Value, width.Value, units.ToImmutable());
    }

    private static void Draw(XElement element, Paint inherited, Affine parent, SvgTransformerOptions options, ImmutableArray<VectorUnit>.Builder units)
    {
        var name = element.Name.LocalName;
        if (s_notDrawn.Contains(name) || Attribute(element, "display") == "none")
            return;

        var paint = inherited.With(element);
        var transform = parent.Then(ParseTransform(Attribute(element, "transform")));

        if (name is "svg" or "g" or "a" or "switch")
        {
            foreach (var child in element.Elements())
                Draw(child, paint, transform, options, units);
            return;
        }

        var (data, closed) = ShapeData(element);
        if (string.IsNullOrWhiteSpace(data))
            return;

        var geometry = PathGeometryParser.Parse(data);
        if (paint.Fill is not null && name != "line")
        {
            var fillRule = paint.EvenOdd ? RemoteFillRule.EvenOdd : RemoteFillRule.Nonzero;
            var path = Serialize(geometry, transform, paint.EvenOdd);
            if (path.Length > 0)
                units.Add(new VectorUnit(path, fillRule, new SolidColorBrush(paint.Fill), Pen.None));
        }

        if (paint.Stroke is not null && paint.StrokeWidth > 0)
        {
            var thickness = paint.StrokeWidth * transform.MeanScale;
            if (options.ConvertStrokesToFills)
            {
                var outline = Outline(geometry, transform, thickness / 2, closed);
                if (outline.Length > 0)
                    units.Add(new VectorUnit(outline, RemoteFillRule.Nonzero, new SolidColorBrush(paint.Stroke), Pen.None));
            }
            else
            {
                var path = Serialize(geometry, transform, paint.EvenOdd);
                if (path.Length > 0)
                    units.Add(new VectorUnit(path, RemoteFillRule.Nonzero, new SolidColorBrush(new RemoteColor(0, 0, 0, 0)), new Pen(paint.Stroke, thickness)));
            }
        }
    }

    /// <summary>
    /// The element's outline in path markup, and whether the shape is closed.
    /// </summary>
    private static (string Data, bool Closed) ShapeData(XElement element)
    {
        string F(double value) => value.ToString("R", CultureInfo.InvariantCulture);
        double N(string attribute) => Length(Attribute(element, attribute)) ?? 0;

        switch (element.Name.LocalName)
        {
            case "path":
                var d = Attribute(element, "d") ?? "";
                return (d, d.Contains('z') || d.Contains('Z'));
            case "rect":
            {
                double x = N("x"), y = N("y"), w = N("width"), h = N("height");
                if (w <= 0 || h <= 0)
                    return ("", true);
                double rx = Math.Min(Length(Attribute(element, "rx")) ?? Length(Attribute(element, "ry")) ?? 0, w / 2);
                double ry = Math.Min(Length(Attribute(element, "ry")) ?? rx, h / 2);
                if (rx <= 0 || ry <= 0)
                    return ($"M{F(x)},{F(y)} H{F(x + w)} V{F(y + h)} H{F(x)} Z", true);
                return ($"M{F(x + rx)},{F(y)} H{F(x + w - rx)} A{F(rx)},{F(ry)} 0 0 1 {F(x + w)},{F(y + ry)} V{F(y + h - ry)} " +
                        $"A{F(rx)},{F(ry)} 0 0 1 {F(x + w - rx)},{F(y + h)} H{F(x + rx)} A{F(rx)},{F(ry)} 0 0 1 {F(x)},{F(y + h - ry)} " +
                        $"V{F(y + ry)} A{F(rx)},{F(ry)} 0 0 1 {F(x + rx)},{F(y)} Z", true);
            }
            case "circle":
            case "ellipse":
            {
                double cx = N("cx"), cy = N("cy");
                double rx = element.Name.LocalName == "circle" ? N("r") : N("rx");
                double ry = element.Name.LocalName == "circle" ? N("r") : N("ry");
                if (rx <= 0 || ry <= 0)
                    return ("", true);
                return ($"M{F(cx - rx)},{F(cy)} A{F(rx)},{F(ry)} 0 1 0 {F(cx + rx)},{F(cy)} A{F(rx)},{F(ry)} 0 1 0 {F(cx - rx)},{F(cy)} Z", true);
            }
            case "line":
                return ($"M{F(N("x1"))},{F(N("y1"))} L{F(N("x2"))},{F(N("y2"))}", false);
            case "polyline":
            case "polygon":
            {
                var points = Numbers(Attribute(element, "points"));
                if (points.Length < 4)
                    return ("", false);
                var builder = new StringBuilder($"M{F(points[0])},{F(points[1])}");
                for (var i = 2; i + 1 < points.Length; i += 2)
                    builder.Append($" L{F(points[i])},{F(points[i + 1])}");
                var closed = element.Name.LocalName == "polygon";
                if (closed)
                    builder.Append(" Z");
                return (builder.ToString(), closed);
            }
            default:
                return ("", false);
        }
    }

    /// <summary>
    /// The geometry's figures in page coordinates, arcs as cubic curves; "F1" marks the nonzero rule.
    /// </summary>
    private static string Serialize(PathGeometry geometry, Affine transform, bool evenOdd)
    {
        var builder = new StringBuilder();
        foreach (var figure in geometry.Figures)
        {
            if (figure.Segments.IsEmpty)
                continue;
            builder.Append(" M").Append(Format(transform.Apply(Start(figure.Segments[0]))));
            foreach (var segment in figure.Segments)
            {
                switch (segment)
                {
                    case LineSegment line:
                        builder.Append(" L").Append(Format(transform.Apply(line.EndPoint)));
                        break;
                    case BezierSegment bezier:
                        AppendCubic(builder, bezier, transform);
                        break;
                    case QuadraticBezierSegment quadratic:
                        builder.Append(" Q").Append(Format(transform.Apply(quadratic.ControlPoint)))
                            .Append(' ').Append(Format(transform.Apply(quadratic.EndPoint)));
                        break;
                    case ArcSegment arc:
                        var curves = arc.ArcToBezier();
                        if (curves.IsEmpty)
                            builder.Append(" L").Append(Format(transform.Apply(arc.EndPoint)));
                        foreach (var curve in curves)
                            AppendCubic(builder, curve, transform);
                        break;
                }
            }
        }

        return builder.Length == 0 ? "" : (evenOdd ? "F0" : "F1") + builder;
    }

    private static void AppendCubic(StringBuilder builder, BezierSegment bezier, Affine transform) =>
        builder.Append(" C").Append(Format(transform.Apply(bezier.ControlPoint1)))
            .Append(' ').Append(Format(transform.Apply(bezier.ControlPoint2)))
            .Append(' ').Append(Format(transform.Apply(bezier.EndPoint)));

    /// <summary>
    /// A stroke as filled quadrilaterals, one along each straight piece of the flattened figures,
    /// all wound the same way so that the nonzero rule joins them.
    /// </summary>
    private static string Outline(PathGeometry geometry, Affine transform, double halfWidth, bool closed)
    {
        var builder = new StringBuilder();
        foreach (var figure in geometry.Figures)
        {
            var points = Flatten(figure).Select(transform.Apply).ToList();
            if (closed && points.Count > 2 && points[0] != points[^1])
                points.Add(points[0]);
            for (var i = 1; i < points.Count; i++)
            {
                var (from, to) = (points[i - 1], points[i]);
                var length = Math.Sqrt(Math.Pow(to.X - from.X, 2) + Math.Pow(to.Y - from.Y, 2));
                if (length == 0)
                    continue;
                var nx = -(to.Y - from.Y) / length * halfWidth;
                var ny = (to.X - from.X) / length * halfWidth;
                builder.Append(" M").Append(Format(new Point(from.X + nx, from.Y + ny)))
                    .Append(" L").Append(Format(new Point(to.X + nx, to.Y + ny)))
                    .Append(" L").Append(Format(new Point(to.X - nx, to.Y - ny)))
                    .Append(" L").Append(Format(new Point(from.X - nx, from.Y - ny))).Append(" Z");
            }
        }

        return builder.Length == 0 ? "" : "F1" + builder;
    }

    /// <summary>
    /// The figure's points, curves sampled in eight steps each.
    /// </summary>
    private static IEnumerable<Point> Flatten(Figure figure)
    {
        const int steps = 8;
        if (figure.Segments.IsEmpty)
            yield break;
        yield return Start(figure.Segments[0]);
        foreach (var segment in figure.Segments)
        {
            var cubics = segment switch
            {
                BezierSegment bezier => ImmutableArray.Create(bezier),
                ArcSegment arc => arc.ArcToBezier(),
                _ => ImmutableArray<BezierSegment>.Empty
            };
            if (segment is QuadraticBezierSegment q)
            {
                for (var i = 1; i <= steps; i++)
                {
                    double t = (double)i / steps, u = 1 - t;
                    yield return new Point(u * u * q.StartPoint.X + 2 * u * t * q.ControlPoint.X + t * t * q.EndPoint.X,
                                           u * u * q.StartPoint.Y + 2 * u * t * q.ControlPoint.Y + t * t * q.EndPoint.Y);
                }
            }
            else if (!cubics.IsEmpty)
            {
                foreach (var c in cubics)
                    for (var i = 1; i <= steps; i++)
                    {
                        double t = (double)i / steps, u = 1 - t;
                        double a = u * u * u, b = 3 * u * u * t, d = 3 * u * t * t, e = t * t * t;
                        yield return new Point(a * c.StartPoint.X + b * c.ControlPoint1.X + d * c.ControlPoint2.X + e * c.EndPoint.X,
                                               a * c.StartPoint.Y + b * c.ControlPoint1.Y + d * c.ControlPoint2.Y + e * c.EndPoint.Y);
                    }
            }
            else
            {
                yield return End(segment);
            }
        }
    }

    private static Point Start(ISegment segment) => segment switch
    {
        LineSegment s => s.StartPoint,
        BezierSegment s => s.StartPoint,
        QuadraticBezierSegment s => s.StartPoint,
        ArcSegment s => s.StartPoint,
        _ => throw new NotSupportedException($"Segment {segment} is not supported")
    };

    private static Point End(ISegment segment) => segment switch
    {
        LineSegment s => s.EndPoint,
        BezierSegment s => s.EndPoint,
        QuadraticBezierSegment s => s.EndPoint,
        ArcSegment s => s.EndPoint,
        _ => throw new NotSupportedException($"Segment {segment} is not supported")
    };

    private static string Format(Point point) =>
        point.X.ToString("0.###", CultureInfo.InvariantCulture) + "," + point.Y.ToString("0.###", CultureInfo.InvariantCulture);

    private static Affine ParseTransform(string? text)
    {
        var result = Affine.Identity;
        if (string.IsNullOrWhiteSpace(text))
            return result;
        foreach (Match match in s_transform.Matches(text))
        {
            var v = Numbers(match.Groups[2].Value);
            double V(int i, double fallback) => i < v.Length ? v[i] : fallback;
            var next = match.Groups[1].Value switch
            {
                "matrix" when v.Length == 6 => new Affine(v[0], v[1], v[2], v[3], v[4], v[5]),
                "translate" => Affine.Translate(V(0, 0), V(1, 0)),
                "scale" => Affine.Scale(V(0, 1), V(1, V(0, 1))),
                "rotate" => Affine.Translate(V(1, 0), V(2, 0)).Then(Affine.Rotate(V(0, 0))).Then(Affine.Translate(-V(1, 0), -V(2, 0))),
                "skewX" => new Affine(1, 0, Math.Tan(V(0, 0) * Math.PI / 180), 1, 0, 0),
                "skewY" => new Affine(1, Math.Tan(V(0, 0) * Math.PI / 180), 0, 1, 0, 0),
                _ => Affine.Identity
            };
            result = result.Then(next);
        }

        return result;
    }

    private static string? Attribute(XElement element, string name)
    {
        // A style declaration outweighs the attribute of the same name.
        var style = element.Attribute("style")?.Value;
        if (style is not null)
            foreach (var declaration in style.Split(';'))
            {
                var parts = declaration.Split(':', 2);
                if (parts.Length == 2 && parts[0].Trim() == name)
                    return parts[1].Trim();
            }

        return element.Attribute(name)?.Value.Trim();
    }

    private static double[] Numbers(string? text) =>
        text is null ? [] : s_number.Matches(text).Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();

    /// <summary>
    /// A length in user units; percentages have no meaning here and count as missing.
    /// </summary>
    private static double? Length(string? text)
    {
        if (string.IsNullOrWhiteSpace(text) || text.EndsWith('%'))
            return null;
        var match = s_number.Match(text);
        return match.Success ? double.Parse(match.Value, CultureInfo.InvariantCulture) : null;
    }

    /// <summary>
    /// The paint an element draws with, after its own attributes are laid over the inherited ones.
    /// </summary>
    private sealed record Paint(RemoteColor? Fill, RemoteColor? Stroke, double StrokeWidth, double FillOpacity, double StrokeOpacity, double Opacity, bool EvenOdd)
    {
        public static Paint Initial { get; } = new(new RemoteColor(0, 0, 0, 255), null, 1, 1, 1, 1, false);

        private RemoteColor? BaseFill { get; init; } = new RemoteColor(0, 0, 0, 255);

        private RemoteColor? BaseStroke { get; init; }

        public Paint With(XElement element)
        {
            var baseFill = Attribute(element, "fill") is { } fill ? ParseColor(fill) : BaseFill;
            var baseStroke = Attribute(element, "stroke") is { } stroke ? ParseColor(stroke) : BaseStroke;
            var fillOpacity = Length(Attribute(element, "fill-opacity")) ?? FillOpacity;
            var strokeOpacity = Length(Attribute(element, "stroke-opacity")) ?? StrokeOpacity;
            var opacity = Opacity * (Length(Attribute(element, "opacity")) ?? 1);
            var evenOdd = Attribute(element, "fill-rule") is { } rule ? rule == "evenodd" : EvenOdd;
            return new Paint(WithAlpha(baseFill, fillOpacity * opacity), WithAlpha(baseStroke, strokeOpacity * opacity),
                Length(Attribute(element, "stroke-width")) ?? StrokeWidth, fillOpacity, strokeOpacity, opacity, evenOdd)
            {
                BaseFill = baseFill,
                BaseStroke = baseStroke
            };
        }

        private static RemoteColor? WithAlpha(RemoteColor? color, double factor) =>
            color is null || color.A * factor <= 0 ? null : new RemoteColor(color.R, color.G, color.B, (byte)Math.Round(color.A * Math.Min(factor, 1)));
    }

    private static RemoteColor? ParseColor(string text)
    {
        text = text.Trim();
        if (text is "none" or "transparent")
            return null;
        if (text.StartsWith('#'))
        {
            var hex = text[1..];
            if (hex.Length == 3)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6 && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb))
                return new RemoteColor((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
        }
        else if (text.StartsWith("rgb", StringComparison.Ordinal))
        {
            var parts = text[(text.IndexOf('(') + 1)..].TrimEnd(')').Split(',');
            if (parts.Length >= 3)
            {
                byte Channel(string part) => (byte)Math.Clamp(Math.Round(part.Trim().EndsWith('%')
                    ? (Length(part.Trim().TrimEnd('%')) ?? 0) * 2.55
                    : Length(part) ?? 0), 0, 255);
                var alpha = parts.Length > 3 ? (byte)Math.Clamp(Math.Round((Length(parts[3]) ?? 1) * 255), 0, 255) : (byte)255;
                return new RemoteColor(Channel(parts[0]), Channel(parts[1]), Channel(parts[2]), alpha);
            }
        }
        else if (s_namedColors.TryGetValue(text.ToLowerInvariant(), out var named))
        {
            return new RemoteColor((byte)(named >> 16), (byte)(named >> 8), (byte)named, 255);
        }

        // Gradients, patterns, currentColor and unknown names draw black.
        return new RemoteColor(0, 0, 0, 255);
    }

    private static readonly ImmutableDictionary<string, int> s_namedColors = new Dictionary<string, int>
    {
        ["black"] = 0x000000, ["white"] = 0xFFFFFF, ["red"] = 0xFF0000, ["lime"] = 0x00FF00, ["green"] = 0x008000,
        ["blue"] = 0x0000FF, ["yellow"] = 0xFFFF00, ["cyan"] = 0x00FFFF, ["aqua"] = 0x00FFFF, ["magenta"] = 0xFF00FF,
        ["fuchsia"] = 0xFF00FF, ["gray"] = 0x808080, ["grey"] = 0x808080, ["silver"] = 0xC0C0C0, ["maroon"] = 0x800000,
        ["olive"] = 0x808000, ["navy"] = 0x000080, ["purple"] = 0x800080, ["teal"] = 0x008080, ["orange"] = 0xFFA500,
    }.ToImmutableDictionary();

    /// <summary>
    /// x' = A·x + C·y + E, y' = B·x + D·y + F, as SVG writes its matrices.
    /// </summary>
    private readonly record struct Affine(double A, double B, double C, double D, double E, double F)
    {
        public static Affine Identity { get; } = new(1, 0, 0, 1, 0, 0);

        public static Affine Translate(double x, double y) => new(1, 0, 0, 1, x, y);

        public static Affine Scale(double x, double y) => new(x, 0, 0, y, 0, 0);

        public static Affine Rotate(double degrees)
        {
            var radians = degrees * Math.PI / 180;
            return new(Math.Cos(radians), Math.Sin(radians), -Math.Sin(radians), Math.Cos(radians), 0, 0);
        }

        /// <summary>
        /// The mean scale of the two axes, by which stroke widths grow.
        /// </summary>
        public double MeanScale => Math.Sqrt(Math.Abs(A * D - B * C));

        /// <summary>
        /// This transform applied after <paramref name="inner"/>, as a nested element's transform is.
        /// </summary>
        public Affine Then(Affine inner) => new(
            A * inner.A + C * inner.B, B * inner.A + D * inner.B,
            A * inner.C + C * inner.D, B * inner.C + D * inner.D,
            A * inner.E + C * inner.F + E, B * inner.E + D * inner.F + F);

        public Point Apply(Point point) => new(A * point.X + C * point.Y + E, B * point.X + D * point.Y + F);
    }
}
