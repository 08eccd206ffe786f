/*
 * Answers whether a syntax node on a page object is highlighted, using the syntax package found
 * for that object.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class PageHighlightResult
{
    private readonly ImmutableDictionary<PageObjectKey, ISyntaxPackageResult> _packageResults;

    public PageHighlightResult(PageHighlight highlight, ImmutableDictionary<PageObjectKey, ISyntaxPackageResult> packageResults)
    {
        Highlight = highlight ?? throw new ArgumentNullException(nameof(highlight));
        _packageResults = packageResults;
    }

    public PageHighlight Highlight { get; }

    public bool IsHighlighted(PageObjectKey pageObjectKey, ISyntaxNodePath syntaxNodePathKey)
    {
        // Page objects without a package are never highlighted, whatever the highlights say.
        if (!_packageResults.TryGetValue(pageObjectKey, out var package))
        {
            return false;
        }

        // A node is highlighted if any highlight accepts it, given the package's ambient context
        // and a property resolver built from the package.
        return Highlight.Highlights.Any(x => x.IsHighlighted(pageObjectKey, syntaxNodePathKey, package.AmbientContext, SyntaxPropertyResolver.From(package)));
    }
}
