namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that only selects root element.
/// </summary>
public sealed class RootSelector : ISyntaxNodeSelector
{
    public RootSelector()
    { }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Only the node at the top of the path, with no parent, matches.
        return path.Parent is null;
    }
}
