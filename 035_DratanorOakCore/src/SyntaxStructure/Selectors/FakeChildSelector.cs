/*
 * Tests a node as if it had an extra child: an optional parent selector must first accept the real
 * node, then the path is extended with the supplied child and the child selector decides.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class FakeChildSelector : ISyntaxNodeSelector
{
    private readonly ISyntaxNodeSelector _childSelector;
    private readonly SyntaxNode _fakeChild;
    private readonly ISyntaxNodeSelector? _parentSelector;

    public FakeChildSelector(
        SyntaxNode fakeChild,
        ISyntaxNodeSelector childSelector,
        ISyntaxNodeSelector? parentSelector = null)
    {
        _fakeChild = fakeChild;
        _childSelector =
            childSelector ??
            throw new ArgumentNullException(nameof(childSelector));
        // A null parent selector means the parent check is skipped.
        _parentSelector = parentSelector;
    }

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        // The parent check runs on the real path before the child is added; if it fails, the child
        // selector is never called.
        if (_parentSelector != null &&
            !_parentSelector.Accepts(path, ambientContext, propertyResolver))
        {
            return false;
        }
        path = path.TraverseFakeChild(_fakeChild);
        return _childSelector.Accepts(
            path,
            ambientContext,
            propertyResolver);
    }
}
