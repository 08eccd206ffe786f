using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Producer of the nodes of one modifier auxiliary, such as a CAGR arrow or value jump.
/// </summary>
public sealed record ModifierAuxiliaryOwner(ModifierAuxiliaryKey AuxiliaryKey) : ISyntaxNodeProducer;
