/*
 * Locates a node in a syntax tree by its current node, index and parent path; it steps down by
 * child index or through a fake child and compares by equality.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxNodePath : IEquatable<ISyntaxNodePath>
{
    SyntaxNode Current { get; }
    int Index { get; }
    ISyntaxNodePath Parent { get; }

    ISyntaxNodePath GetNodePath();
    ISyntaxNodePath TraverseFakeChild(SyntaxNode child);
    ISyntaxNodePath Traverse(int childIndex);
}
