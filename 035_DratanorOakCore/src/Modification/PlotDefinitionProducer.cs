using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// Producer of the nodes of one plot definition, inside the page object or modifier that owns it.
/// </summary>
public sealed record PlotDefinitionProducer(PlotDefinitionKey PlotDefinitionKey, ISyntaxNodeProducer Parent)
    : ISyntaxNodeProducer, ISyntaxNodeProducerChild;
