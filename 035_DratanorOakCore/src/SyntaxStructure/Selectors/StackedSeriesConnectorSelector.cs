/*
 * Matches connector auxiliary nodes whose two endpoints both carry series keys and share the same
 * key. This is the counterpart of the waterfall sumline selector, which requires both keys to be
 * null.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that defines a stacked series connector
/// </summary>
public sealed record StackedSeriesConnectorSelector	: ISyntaxNodeSelector
{
    /// <inheritdoc/>
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is not ConnectorAuxiliaryAnnotation annotation)
            return false;

        var (fromSeries, toSeries) = (annotation.FromKey.SeriesKey, annotation.ToKey.SeriesKey);
        // A connector with either end lacking a series key is rejected before the keys are
        // compared.
        if (fromSeries == null || toSeries == null)
            return false;

        return fromSeries == toSeries;
    }
}
