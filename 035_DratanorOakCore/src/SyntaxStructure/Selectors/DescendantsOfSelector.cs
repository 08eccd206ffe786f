/*
 * The inner selector is tried on the node, then on each parent in turn, stopping at the first
 * acceptance or after the root fails.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
///     Accepts if this node - or any ancestor - is accepted by the inner selector.
/// </summary>
public sealed class DescendantsOfSelector : ISyntaxNodeSelector
{
    public DescendantsOfSelector(ISyntaxNodeSelector innerSelector) =>
        _innerSelector =
            innerSelector ??
            throw new ArgumentNullException(nameof(innerSelector));

    public ISyntaxNodeSelector InnerSelector => _innerSelector;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {

        if (_innerSelector.Accepts(
            path,
            ambientContext,
            propertyResolver))
        {
            return true;
        }

        // Recursion depth follows the node's depth; for a node three levels below the root the
        // inner selector runs at most four times.
        return path.Parent != null &&
            Accepts(
                path.Parent,
                ambientContext,
                propertyResolver);
    }

    private readonly ISyntaxNodeSelector _innerSelector;
}
