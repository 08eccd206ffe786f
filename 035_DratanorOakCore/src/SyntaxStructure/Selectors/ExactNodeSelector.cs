/*
 * Matches one node by reference identity of its annotation against the annotation of the node
 * given at construction, so an equal but distinct annotation never matches.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ExactNodeSelector : ISyntaxNodeSelector
{
    private readonly SyntaxNode _node;

    public ExactNodeSelector(
        SyntaxNode node) =>
        _node = node;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        return ReferenceEquals(path.Current.Annotation, _node.Annotation);
    }
}
