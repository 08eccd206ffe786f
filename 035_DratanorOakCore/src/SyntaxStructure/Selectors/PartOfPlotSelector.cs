using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that matches if a syntax node is produced from a producer that is a child of the specific plot definitions.
/// </summary>
public sealed class PartOfPlotSelector
    : ISyntaxNodeSelector
{
    private readonly PlotDefinitionKey _plotDefinitionKey;

    public PartOfPlotSelector(
        PlotDefinitionKey plotDefinitionKey
        )
    {
        _plotDefinitionKey = plotDefinitionKey;
    }

    /// <summary>
    /// Accepts any match where <see cref="SyntaxAnnotation.Producer"/> is <see cref="PlotDefinitionProducer"/> with a matching <see cref="PlotDefinitionKey"/>.
    /// </summary>
    /// <returns>A value indicating whether the node is accepted by the selector.</returns>
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Only the direct producer is checked. A node made by a child of the plot definition
        // producer does not match unless that child is itself a plot definition producer with the
        // same key.
        if (path.Current.Annotation.Producer is PlotDefinitionProducer plotDefinitionProducer)
        {
            return plotDefinitionProducer.PlotDefinitionKey == _plotDefinitionKey;
        }

        return false;
    }
}
