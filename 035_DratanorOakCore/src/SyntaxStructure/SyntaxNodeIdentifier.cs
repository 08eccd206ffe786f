namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Names one syntax node: the producer that made it and its path in the tree.
/// </summary>
public sealed record SyntaxNodeIdentifier(ISyntaxNodeProducer Producer, ISyntaxNodePath NodeKey);
