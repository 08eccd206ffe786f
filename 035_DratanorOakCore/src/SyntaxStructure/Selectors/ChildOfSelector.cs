/*
 * Accepts a node when its immediate parent is accepted by a wrapped selector, shifting that
 * selector's test one level up the path.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ChildOfSelector : ISyntaxNodeSelector
{
    private readonly ISyntaxNodeSelector _innerSelector;

    public ChildOfSelector(
        ISyntaxNodeSelector innerSelector) =>
        _innerSelector = innerSelector ??
            throw new ArgumentNullException(nameof(innerSelector));

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        // A root node has no parent and is rejected without calling the inner selector.
        return path.Parent != null &&
            _innerSelector.Accepts(
                path.Parent,
                ambientContext,
                propertyResolver);
    }
}
