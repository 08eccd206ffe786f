using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// Takes one page object out of the page selection; the others stay selected.
/// </summary>
public sealed class DeselectPageObjectProcess : ISelectionProcess
{
	private readonly PageObjectKey _pageObjectKey;

	public DeselectPageObjectProcess(PageObjectKey pageObjectKey)
	{
		_pageObjectKey = pageObjectKey;
	}

	public PageSelection Resolve(PageSelectionResult input) => input.Selection.Deselect(_pageObjectKey);
}
