/*
 * Builds a page selection for one Gantt object with only its axis marked selected; the incoming
 * PageSelectionResult is ignored, so any earlier selection on that object is replaced.
 */
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// This process select the graphical axis.
/// </summary>
public sealed class GanttAxisSelectionProcess(DocumentModel.PageObjectKey pageObjectKey) : IProcess<PageSelectionResult, PageSelection>
{
    public DocumentModel.PageObjectKey PageObjectKey { get; } = pageObjectKey;

    public PageSelection Resolve(PageSelectionResult input)
    {
        IPageObjectSelection pageObjectSelection = GanttObjectSelection.Create(PageObjectKey) with
        {
            AxisSelected = true
        };

        return PageSelection.Create([pageObjectSelection]);
    }
}
