/*
 * Matches only a node whose own annotation is an origo line annotation with the chart direction
 * given at construction.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that selects origo line.
/// </summary>
public sealed class OrigoLineSelector
    : ISyntaxNodeSelector
{
    public OrigoLineSelector(ChartDirection direction)
    {
        Direction = direction;
    }

    public ChartDirection Direction { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Ancestors are not searched, so nodes nested under an origo line do not match.
        return path.Current.Annotation is OrigoLineAnnotation annotation &&
           annotation.Direction == Direction;
    }
}
