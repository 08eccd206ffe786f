/*
 * Sets the page selection to a fixed list of page-object selections supplied up front, whatever
 * was selected before.
 */
using Dratanor.Oak.Core.SelectionSystem;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class SelectPageObjectsProcess : ISelectionProcess
{
	public SelectPageObjectsProcess(ImmutableList<IPageObjectSelection> pageObjectSelections)
	{
		// A null list is rejected here so Resolve never builds a page selection from null.
		_pageObjectSelections = pageObjectSelections ?? throw new ArgumentNullException(nameof(pageObjectSelections));
	}

	public PageSelection Resolve(PageSelectionResult input)
	{
		return new PageSelection(_pageObjectSelections);
	}

	private readonly ImmutableList<IPageObjectSelection> _pageObjectSelections;
}
