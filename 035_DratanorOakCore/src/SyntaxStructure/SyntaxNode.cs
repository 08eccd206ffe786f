/*
 * Immutable node of a syntax tree, pairing an annotation with an ordered list of children. Every
 * modifying method builds a new node that keeps the same annotation, leaving the original
 * untouched. This makes nodes shareable between trees and lets paths hold on to them.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public sealed partial class SyntaxNode
{
    private readonly ImmutableList<SyntaxNode> _children;

    public static SyntaxNode Create(ISyntaxNodeAnnotation annotation, params ImmutableList<SyntaxNode> children)
    {
        return new SyntaxNode(annotation, children);
    }

    public SyntaxNode(ISyntaxNodeAnnotation annotation)
        : this(annotation, ImmutableList.Create<SyntaxNode>())
    {
    }

    /// <summary>
    /// Uses a params collection of ImmutableList, so children can be given as separate arguments or
    /// as an existing list.
    /// </summary>
    public SyntaxNode(ISyntaxNodeAnnotation annotation, params ImmutableList<SyntaxNode> children)
    {
        Annotation = annotation;
        _children = children;
    }

    private string DebuggerDisplay => $"{Annotation.GetType()}";
    
    public ISyntaxNodeAnnotation Annotation { get; }

    public ImmutableList<SyntaxNode> Children => _children;

    /// <summary>
    /// Appends after the existing children; for example, a node with children A and B yields a new
    /// node with A, B and the added child.
    /// </summary>
    public SyntaxNode AddChild(SyntaxNode child)
    {
        ImmutableList<SyntaxNode> children = ImmutableList.Create<SyntaxNode>()
            .AddRange(_children)
            .Add(child);

        return new SyntaxNode(Annotation, children);
    }

    /// <summary>
    /// Replaces all existing children with the single given child rather than appending it.
    /// </summary>
    public SyntaxNode WithChild(SyntaxNode child)
    {
        return new SyntaxNode(Annotation, child);
    }

    public SyntaxNode WithChildren(IEnumerable<SyntaxNode> children)
    {
        return new SyntaxNode(Annotation, children.ToImmutableList());
    }

    public SyntaxNode WithChildren(ImmutableList<SyntaxNode> children)
    {
        return new SyntaxNode(Annotation, children);
    }

    public SyntaxNode WithChildren(params SyntaxNode[] children)
    {
        return new SyntaxNode(Annotation, ImmutableList.Create(children));
    }

    /// <summary>
    /// An already childless node is returned itself instead of allocating a copy.
    /// </summary>
    public SyntaxNode WithoutChildren()
    {
        if (_children.IsEmpty)
        {
            return this;
        }
        
        return new SyntaxNode(Annotation);
    }
}
