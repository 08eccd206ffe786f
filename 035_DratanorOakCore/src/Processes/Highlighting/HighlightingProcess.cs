using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.Highlighting;

/// <summary>
/// Pairs each highlight's page item with its package result; page items that have no package are
/// dropped.
/// </summary>
public class HighlightingProcess : IProcess<HighlightProjectComposite, PageHighlightResult>
{
    private readonly IResultInspector _resultInspector;

    public HighlightingProcess(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    public PageHighlightResult Resolve(HighlightProjectComposite input)
    {
        // ToImmutableDictionary throws on duplicate keys, so two highlights on the same page item
        // with a package would fail here.
        var result = input.Highlight.Highlights
            .Select(x => (x.PageObjectKey, _resultInspector.FindPackage(x.PageObjectKey)))
            .Where(x => x.Item2 != null)
            .ToImmutableDictionary(x => x.PageObjectKey, x => x.Item2!);

        return new PageHighlightResult(input.Highlight, result);
    }
}
