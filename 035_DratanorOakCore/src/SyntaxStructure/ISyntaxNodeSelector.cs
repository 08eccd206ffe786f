/*
 * Decides whether a node path matches, given the ambient context and a property resolver.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxNodeSelector
{
    bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver);
}
