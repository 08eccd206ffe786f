/*
 * Builds a page selection holding one Gantt object's selection, with its label selection set to
 * the label of one bar. The incoming page selection result is not read, so the result never
 * carries over objects selected earlier.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection.Gantt;

public sealed class GanttBarLabelSelectionProcess : 
    IProcess<PageSelectionResult, PageSelection>
{
    private readonly PageObjectKey PageObjectKey;
    private readonly GanttBarKey BarKey;

    public GanttBarLabelSelectionProcess(PageObjectKey PageObjectKey, GanttBarKey BarKey)
    {
        this.PageObjectKey = PageObjectKey;
        this.BarKey = BarKey;
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        IPageObjectSelection pageObjectSelection = GanttObjectSelection.Create(PageObjectKey) with
        {
            LabelSelection = new GanttBarLabelSelection(BarKey)
        };

        return PageSelection.Create([pageObjectSelection]);
    }
}
