/*
 * Accepts a gridline node whose producer is a plot definition producer with a plot definition key
 * equal to the one given at construction.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GridlinePlotDefinitionSelector : ISyntaxNodeSelector
{
    private readonly PlotDefinitionKey _key;

    public GridlinePlotDefinitionSelector(PlotDefinitionKey key)
    {
        _key = key;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is GridlineAnnotation annotation)
        {
            // Gridlines with any other kind of producer are rejected, whatever their key.
            if (annotation.Producer is PlotDefinitionProducer definitionProducer)
                return definitionProducer.PlotDefinitionKey == _key;
        }

        return false;
    }
}
