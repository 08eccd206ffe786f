/*
 * One styled layer of a MultiPathGeometry. The Create overloads parse the path string once, at
 * creation, with PathGeometryParser at 24 by 24, and store the parsed geometry with the fill and
 * stroke settings.
 */
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;

namespace Dratanor.Elements.VectorPath;

public sealed class MultiPathGeometryItem
{
    public static MultiPathGeometryItem Create(Color color, string path)
    {
        // Fill-only form: transparent stroke, width 0, miter join.
        return new MultiPathGeometryItem(PathGeometryParser.Parse(path, 24, 24), color, Colors.Transparent, 0, PenLineJoin.Miter);
    }

    public static MultiPathGeometryItem Create(Color color, string path, Color strokeColor, double strokeWidth, PenLineJoin penLineJoin)
    {
        return new MultiPathGeometryItem(PathGeometryParser.Parse(path, 24, 24), color, strokeColor, strokeWidth, penLineJoin);
    }

    public static MultiPathGeometryItem Create(IBrush brush, string path)
    {
        // Only solid brushes keep their colour. Any other brush, including null, falls back to
        // black.
        return Create(brush is SolidColorBrush solidBrush ? solidBrush.Color : Colors.Black, path);
    }

    public MultiPathGeometryItem(PathGeometry pathGeometry, Color color, Color strokeColor, double strokeWidth, PenLineJoin penLineJoin)
    {
        StrokeColor = strokeColor;
        StrokeWidth = strokeWidth;
        PenLineJoin = penLineJoin;
        PathGeometry = pathGeometry;
        Color = color;
    }

    public Color Color { get; }

    public PathGeometry PathGeometry { get; }

    public PenLineJoin PenLineJoin { get; }

    public Color StrokeColor { get; }

    public double StrokeWidth { get; }
}
