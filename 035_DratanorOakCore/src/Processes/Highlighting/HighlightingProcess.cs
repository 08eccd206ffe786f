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
        // ToImmutableDictionary throws on duplicate keys, so highlights on the same page item
        // are grouped first and the first package found is kept.
        var result = input.Highlight.Highlights
            .Select(x => (x.PageObjectKey, _resultInspector.FindPackage(x.PageObjectKey)))
            .Where(x => x.Item2 != null)
            .GroupBy(x => x.PageObjectKey)
            .ToImmutableDictionary(g => g.Key, g => g.First().Item2!);

        return new PageHighlightResult(input.Highlight, result);
    }
}
