/*
 * Adapts a chart-level selection process to page level. It picks this chart's selection result out
 * of the page results, lets the inner process resolve it, and wraps the outcome as a one-item
 * PageSelection.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class ChartObjectSelectionProcess : IProcess<PageSelectionResult, PageSelection>
{
    private readonly IProcess<ChartObjectSelectionResult, ChartObjectSelection> _inner;
    private readonly PageObjectKey _pageObjectKey;

    public ChartObjectSelectionProcess(PageObjectKey pageObjectKey, IProcess<ChartObjectSelectionResult, ChartObjectSelection> inner)
    {
        _pageObjectKey = pageObjectKey;
        _inner = inner;
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        // When filtering and MaybeExclusive yield no value, the page's existing Selection is
        // returned unchanged.
        return input.PageObjectSelections.OfType<ChartObjectSelectionResult>().Where(x => x.PageObjectKey == _pageObjectKey).MaybeExclusive().PipeMaybe(x => _inner.Resolve(x)).PipeMaybe(x => PageSelection.Create([x]))
               .GetValueOrDefault(input.Selection);
    }
}
