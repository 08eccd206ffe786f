/*
 * Rewrites a tree from its root node for a selector and returns the resulting root node.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxTreeTransformer
{
    SyntaxNode Transform(SyntaxNode rootNode, ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver);
}
