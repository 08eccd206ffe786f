/*
 * Matches connector auxiliary nodes where neither endpoint carries a series key.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that defines a waterfall sumline connector
/// </summary>
public sealed record WaterfallSumlineConnectorSelector	: ISyntaxNodeSelector
{
    /// <inheritdoc/>
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is not ConnectorAuxiliaryAnnotation annotation)
            return false;

        var (fromSeries, toSeries) = (annotation.FromKey.SeriesKey, annotation.ToKey.SeriesKey);

        // When only one end has a key, neither this selector nor the stacked series connector
        // selector matches the connector.
        return fromSeries == null && toSeries == null;
    }
}
