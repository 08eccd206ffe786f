using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// Takes every page object out of the page selection (the duplicate tools clear it before selecting the copies).
/// </summary>
public sealed class DeselectAllPageObjectsProcess : ISelectionProcess
{
	public PageSelection Resolve(PageSelectionResult input) => PageSelection.Empty;
}
