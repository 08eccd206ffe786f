/*
 * Matches waterfall connector nodes whose annotation's Definition equals, by its type's ==
 * operator, the Definition this record was built with.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed record WaterfallConnectorSelector(WaterfallConnectorDefinition Definition) : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        return path.Current.Annotation is WaterfallConnectorAnnotation annotation && annotation.Definition == this.Definition;
    }


}
