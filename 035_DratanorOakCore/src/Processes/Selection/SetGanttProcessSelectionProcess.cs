/*
 * Selects Gantt processes. Resolve builds a selection for the given Gantt object in which
 * Processes has one entry per process key, and returns a page selection containing that object
 * only.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class SetGanttProcessSelectionProcess : 
    IProcess<PageSelectionResult, PageSelection>
{
    private readonly PageObjectKey PageObjectKey;
    private readonly ImmutableHashSet<GanttProcessKey> ProcessKeys;

    public SetGanttProcessSelectionProcess(PageObjectKey PageObjectKey, ImmutableHashSet<GanttProcessKey> ProcessKeys)
    {
        this.PageObjectKey = PageObjectKey;
        this.ProcessKeys = ProcessKeys;
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        IPageObjectSelection pageObjectSelection = GanttObjectSelection.Create(PageObjectKey) with
        {
            Processes = [..ProcessKeys.Select((p)=>new GanttProcessSelection(p))]
        };

        return PageSelection.Create([pageObjectSelection]);
    }
}
