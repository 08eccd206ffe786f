/*
 * Accepts a node whose own annotation is a gridline annotation with a chart direction equal to the
 * one given at construction. Nodes with other annotations, or nested under a gridline, are
 * rejected.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GridlineSelector : ISyntaxNodeSelector
{
    public GridlineSelector(ChartDirection direction)
    {
        Direction = direction;
    }

    public ChartDirection Direction { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var annotation = path.Current.Annotation as GridlineAnnotation;

        return annotation != null && (annotation.ChartDirection == Direction);
    }
}
