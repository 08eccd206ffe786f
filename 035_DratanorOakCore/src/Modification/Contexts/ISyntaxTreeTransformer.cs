/*
 * Transforms a tree from its root node, given a selector, the ambient context and a property
 * resolver, and returns the resulting node.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxTreeTransformer
{
    ISyntaxNode Transform(ISyntaxNode rootNode, ISyntaxNodeSelector selector, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver);
}
