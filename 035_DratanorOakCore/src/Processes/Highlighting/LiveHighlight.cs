/*
 * Highlight driven by a caller-supplied predicate on the syntax node path, limited to one page
 * object.
 */
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class LiveHighlight : IHighlight
{
    private readonly Func<ISyntaxNodePath, bool> _func;

    public LiveHighlight(PageObjectKey pageObjectKey, Func<ISyntaxNodePath, bool> func)
    {
        PageObjectKey = pageObjectKey;

        _func = func;
    }

    public PageObjectKey PageObjectKey { get; }

    public bool IsHighlighted(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Nodes on any other page object are rejected before the predicate runs, so the predicate
        // only sees paths from PageObjectKey; the ambient context and property resolver are not
        // passed to it.
        if (pageObjectKey != PageObjectKey)
        {
            return false;
        }

        return _func(nodePath);
    }
}
