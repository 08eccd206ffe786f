/*
 * Node of a syntax tree, made of an annotation and an immutable list of child nodes. Its child
 * members return an ISyntaxNode that reflects the change, which callers should keep.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxNode
{
    ISyntaxNodeAnnotation Annotation { get; }
    ImmutableList<ISyntaxNode> Children { get; }
    ISyntaxNode AddChild(ISyntaxNode child);
    ISyntaxNode WithChild(ISyntaxNode child);
    ISyntaxNode WithChildren(IEnumerable<ISyntaxNode> children);
    ISyntaxNode WithChildren(ImmutableList<ISyntaxNode> children);
    ISyntaxNode WithChildren(params ISyntaxNode[] syntaxNodes);
    ISyntaxNode WithoutChildren();
}
