/*
 * Parsed path with a fill rule, ordered figures, and a width and height. IsEmpty is true only when
 * there are no figures, whatever the size.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.VectorPath;

public sealed class PathGeometry : IPathGeometry
{
    public PathGeometry(FillRule fillRule, ImmutableArray<Figure> figures, double width, double height)
    {
        FillRule = fillRule;
        Figures = figures;
        Width = width;
        Height = height;
    }

    public ImmutableArray<Figure> Figures { get; }

    public FillRule FillRule { get; }

    public double Height { get; }

    public bool IsEmpty => Figures.IsEmpty;

    public double Width { get; }
}
