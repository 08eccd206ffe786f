/*
 * One styled layer of a MultiPathData: fill colour, a path string wrapped in PathData, stroke
 * colour, stroke width and line join. The path string is not parsed here.
 */
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;

namespace Dratanor.Elements.VectorPath;

public sealed class MultiPathDataItem
{
    public static MultiPathDataItem Create(Color color, string path)
    {
        // Fill-only form: transparent stroke, width 0, miter join. The PathData.Create defaults of
        // even-odd fill and 24 by 24 apply.
        return new MultiPathDataItem(PathData.Create(path), color, Colors.Transparent, 0, PenLineJoin.Miter);
    }

    public static MultiPathDataItem Create(Color color, string path, Color strokeColor, double strokeWidth, PenLineJoin penLineJoin)
    {
        return new MultiPathDataItem(PathData.Create(path), color, strokeColor, strokeWidth, penLineJoin);
    }

    public static MultiPathDataItem Create(IBrush brush, string path)
    {
        // Only solid brushes keep their colour. Any other brush, including null, falls back to
        // black.
        return Create(brush is SolidColorBrush solidBrush ? solidBrush.Color : Colors.Black, path);
    }

    public MultiPathDataItem(PathData pathData, Color color, Color strokeColor, double strokeWidth, PenLineJoin penLineJoin)
    {
        StrokeColor = strokeColor;
        StrokeWidth = strokeWidth;
        PenLineJoin = penLineJoin;
        PathData = pathData;
        Color = color;
    }

    public Color Color { get; }

    public PathData PathData { get; }

    public PenLineJoin PenLineJoin { get; }

    public Color StrokeColor { get; }

    public double StrokeWidth { get; }
}
