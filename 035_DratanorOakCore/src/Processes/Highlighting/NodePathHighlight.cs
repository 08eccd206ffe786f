/*
 * Highlights exactly one syntax node path on one page object; the path is required, and null
 * throws ArgumentNullException.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class NodePathHighlight : IHighlight
{
    public NodePathHighlight(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath)
    {
        PageObjectKey = pageObjectKey;
        NodePath = nodePath ?? throw new ArgumentNullException(nameof(nodePath));
    }

    public ISyntaxNodePath NodePath { get; }
    public PageObjectKey PageObjectKey { get; }

    public bool IsHighlighted(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Both the page object key and the node path must match, and path equality is decided by
        // the path's Equals.
        return pageObjectKey == PageObjectKey && nodePath.Equals(NodePath);
    }
}
