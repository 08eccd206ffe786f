/*
 * Makes one given page object the only entry in the page selection. The constructor rejects null
 * with ArgumentNullException, and Resolve ignores its input, wrapping the stored selection in a
 * one-element list.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyPageObjectProcess : ISelectionProcess, IProcess<PageSelectionResult, PageSelection>
{
    private readonly IPageObjectSelection _pageObjectSelection;

    public SelectOnlyPageObjectProcess(IPageObjectSelection pageObjectSelection)
    {
        _pageObjectSelection = pageObjectSelection ?? throw new ArgumentNullException(nameof(pageObjectSelection));
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        return PageSelection.Create(ImmutableList.Create(_pageObjectSelection));
    }
}
