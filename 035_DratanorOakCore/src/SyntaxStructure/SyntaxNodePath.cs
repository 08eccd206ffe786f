/*
 * Locates a node in a syntax tree as a chain of parent links back to the root, with each link
 * recording the current node and its index under its parent. Paths compare by annotations along
 * the whole chain, ignoring indexes and children. The hash depends only on the current annotation,
 * which stays consistent with that equality. Traverse steps to a real child by index.
 * TraverseFakeChild attaches any node as an index-0 child without requiring it to be among the
 * children.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SyntaxNodePath : ISyntaxNodePath, IEquatable<ISyntaxNodePath>
{
    public SyntaxNodePath(SyntaxNode node, ISyntaxNodePath parent, int index)
    {
        ArgumentNullException.ThrowIfNull(node, nameof(node));

        Current = node;
        Index = index;
        Parent = parent;
    }

    public SyntaxNodePath(SyntaxNode root)
    {
        ArgumentNullException.ThrowIfNull(root, nameof(root));

        Current = root;
        Parent = null;
        // A root has no parent, so its index is fixed at 0.
        Index = 0;
    }

    public SyntaxNode Current { get; }

    public int Index { get; }

    public ISyntaxNodePath? Parent { get; }

    public bool Equals(ISyntaxNodePath? other)
    {
        if (other is null)
        {
            return false;
        }

        // When both have parents, equality recurses upward, so two paths match only if every
        // annotation up to the root matches.
        if (Parent is not null && other.Parent is not null)
        {
            return Current.Annotation.Equals(other.Current.Annotation) && Parent.Equals(other.Parent);
        }

        // One root and one non-root path are never equal, even when their current annotations
        // match.
        return Parent is null && other.Parent is null && Current.Annotation.Equals(other.Current.Annotation);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as ISyntaxNodePath);
    }

    public override int GetHashCode()
    {
        // Built from the current annotation alone, so paths that are equal by the chain comparison
        // always get equal hashes.
        return unchecked(1747959463 * -1521134295 + Current.Annotation.GetHashCode());
    }

    public ISyntaxNodePath GetNodePath()
    {
        return this;
    }

    /// <summary>
    /// The child need not belong to Current.Children. Its index is 0 regardless of where it would
    /// sit.
    /// </summary>
    public ISyntaxNodePath TraverseFakeChild(SyntaxNode child)
    {
        return new SyntaxNodePath(child, this, index: 0);
    }

    /// <summary>
    /// The index goes straight into the child list, so an out-of-range value throws from the
    /// ImmutableList indexer.
    /// </summary>
    public ISyntaxNodePath Traverse(int childIndex)
    {
        return new SyntaxNodePath(Current.Children[childIndex], this, childIndex);
    }
}
