/*
 * Highlights the nodes on one page object that a syntax node selector accepts.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class SelectorHighlight : IHighlight
{
    public SelectorHighlight(ISyntaxNodeSelector selector, PageObjectKey key)
    {
        Selector = selector;
        PageObjectKey = key;
    }

    public PageObjectKey PageObjectKey { get; }
    public ISyntaxNodeSelector Selector { get; }

    public bool IsHighlighted(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Other page objects are rejected before the selector is asked, so the selector only
        // judges nodes of PageObjectKey, using the caller's ambient context and property resolver.
        if (pageObjectKey != PageObjectKey)
        {
            return false;
        }

        return Selector.Accepts(nodePath, ambientContext, propertyResolver);
    }
}
