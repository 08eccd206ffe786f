using System.Collections.Immutable;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources.V1;
using ShimSkiaSharp;
using Svg.Skia;
using RemoteColor = Dratanor.WebApi.Models.RemoteResources.V1.Color;
using RemoteFillRule = Dratanor.WebApi.Models.RemoteResources.Primitives.FillRule;

namespace Grunt.ResourceTransformer.SharpVectors;

/// <summary>
/// Draws the SVG markup through the Svg.Skia library and takes its drawing commands apart into
/// filled paths in page coordinates: paths and shapes, text as glyph outlines, their colours and
/// opacities. Embedded images, clip paths and masks are not drawn; gradient and pattern paint is
/// drawn in the paint's own colour, black if it has none.
/// </summary>
public sealed class SharpVectorsTransformer : ISvgTransformer
{
    public VectorImage Transform(string svgContent, SvgTransformerOptions options)
    {
        using var svg = new SKSvg();
        if (svg.FromSvg(svgContent) is null || svg.Model is null)
            throw new FormatException("The content is not an SVG document");

        var size = svg.Model.CullRect;
        if (size.Width <= 0 || size.Height <= 0)
            throw new FormatException("The SVG document has no size");

        var units = ImmutableArray.CreateBuilder<VectorUnit>();
        Draw(svg.SkiaModel, svg.Model, SkiaSharp.SKMatrix.Identity, 1, options, units);
        return new VectorImage(RemoteResourceType.Logo, size.Height, size.Width, units.ToImmutable());
    }

    private static void Draw(SkiaModel model, ShimSkiaSharp.SKPicture picture, SkiaSharp.SKMatrix outer, double outerOpacity,
        SvgTransformerOptions options, ImmutableArray<VectorUnit>.Builder units)
    {
        var (matrix, opacity) = (outer, outerOpacity);
        var saved = new Stack<(SkiaSharp.SKMatrix, double)>();
        foreach (var command in picture.Commands)
        {
            switch (command)
            {
                case SaveCanvasCommand:
                    saved.Push((matrix, opacity));
                    break;
                case SaveLayerCanvasCommand layer:
                    saved.Push((matrix, opacity));
                    opacity *= (layer.Paint?.Color?.Alpha ?? 255) / 255.0;
                    break;
                case RestoreCanvasCommand when saved.Count > 0:
                    (matrix, opacity) = saved.Pop();
                    break;
                case SetMatrixCanvasCommand set:
                    matrix = outer.PreConcat(model.ToSKMatrix(set.TotalMatrix));
                    break;
                case DrawPathCanvasCommand { Path: not null, Paint: not null } draw:
                    using (var path = model.ToSKPath(draw.Path))
                        Add(model, path, draw.Paint, matrix, opacity, options, units);
                    break;
                case DrawTextCanvasCommand { Paint: not null } text:
                    using (var font = text.Font is null ? model.ToSKFont(text.Paint) : model.ToSKFont(text.Font))
                    {
                        if (options.ReplaceFontFamilyWithDefault)
                            font.Typeface = SkiaSharp.SKTypeface.Default;
                        var width = font.MeasureText(text.Text);
                        var x = (text.TextAlign ?? text.Paint.TextAlign) switch
                        {
                            ShimSkiaSharp.SKTextAlign.Center => text.X - width / 2,
                            ShimSkiaSharp.SKTextAlign.Right => text.X - width,
                            _ => text.X
                        };
                        using var glyphs = font.GetTextPath(text.Text, new SkiaSharp.SKPoint(x, text.Y));
                        Add(model, glyphs, text.Paint, matrix, opacity, options, units);
                    }
                    break;
                case DrawPictureCanvasCommand { Picture: not null } nested:
                    Draw(model, nested.Picture, matrix, opacity, options, units);
                    break;
            }
        }
    }

    /// <summary>
    /// One unit for a filled or stroked path; a stroke becomes its filled outline where the options ask for it.
    /// </summary>
    private static void Add(SkiaModel model, SkiaSharp.SKPath path, ShimSkiaSharp.SKPaint paint, SkiaSharp.SKMatrix matrix,
        double opacity, SvgTransformerOptions options, ImmutableArray<VectorUnit>.Builder units)
    {
        var color = paint.Shader is ColorShader shader ? shader.Color : paint.Color ?? new ShimSkiaSharp.SKColor(0, 0, 0, 255);
        var alpha = (byte)Math.Round(color.Alpha * Math.Clamp(opacity, 0, 1));
        if (alpha == 0 || path.IsEmpty)
            return;
        var remoteColor = new RemoteColor(color.Red, color.Green, color.Blue, alpha);

        if (paint.Style == ShimSkiaSharp.SKPaintStyle.Fill)
        {
            using var filled = new SkiaSharp.SKPath(path);
            filled.Transform(matrix);
            units.Add(new VectorUnit(Markup(filled), FillRuleOf(filled), new SolidColorBrush(remoteColor), Pen.None));
        }
        else if (options.ConvertStrokesToFills)
        {
            using var pen = model.ToSKPaint(paint);
            using var outline = pen.GetFillPath(path);
            outline.Transform(matrix);
            units.Add(new VectorUnit(Markup(outline), FillRuleOf(outline), new SolidColorBrush(remoteColor), Pen.None));
        }
        else
        {
            using var stroked = new SkiaSharp.SKPath(path);
            stroked.Transform(matrix);
            var thickness = paint.StrokeWidth * Math.Sqrt(Math.Abs(matrix.ScaleX * matrix.ScaleY - matrix.SkewX * matrix.SkewY));
            units.Add(new VectorUnit(Markup(stroked), RemoteFillRule.Nonzero, new SolidColorBrush(new RemoteColor(0, 0, 0, 0)),
                new Pen(remoteColor, thickness)));
        }
    }

    private static RemoteFillRule FillRuleOf(SkiaSharp.SKPath path) =>
        path.FillType is SkiaSharp.SKPathFillType.EvenOdd or SkiaSharp.SKPathFillType.InverseEvenOdd ? RemoteFillRule.EvenOdd : RemoteFillRule.Nonzero;

    /// <summary>
    /// The path in path markup; "F0" marks the even-odd rule and "F1" the nonzero one.
    /// </summary>
    private static string Markup(SkiaSharp.SKPath path) =>
        (FillRuleOf(path) == RemoteFillRule.EvenOdd ? "F0 " : "F1 ") + path.ToSvgPathData();
}
