using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// Producer of the nodes a modifier adds; two owners of one modifier are equal.
/// </summary>
public sealed record ModifierContextOwner(ModifierKey ModifierKey) : ISyntaxNodeProducer;
