/*
 * Matches only a node whose own annotation is a legend series annotation carrying the series key
 * given at construction. Ancestors are not consulted.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that selects legend series syntax node.
/// </summary>
public sealed class LegendSeriesSelector
    : ISyntaxNodeSelector
{
    public LegendSeriesSelector(SeriesKey key)
    {
        Key = key;
    }

    public SeriesKey Key { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // The keys are compared with the == operator of SeriesKey.
        return path.Current.Annotation is LegendSeriesAnnotation annotation &&
               annotation.SeriesKey == Key;
    }
}
