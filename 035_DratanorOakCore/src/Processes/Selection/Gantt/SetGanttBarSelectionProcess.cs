/*
 * Produces a page selection holding one Gantt object whose bar selection has one entry per key in
 * the given set. The input result passed to Resolve is not read.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection.Gantt;

public sealed class SetGanttBarSelectionProcess : 
    IProcess<PageSelectionResult, PageSelection>
{
    private readonly PageObjectKey PageObjectKey;
    private readonly ImmutableHashSet<GanttBarKey> BarKeys;

    public SetGanttBarSelectionProcess(PageObjectKey PageObjectKey, ImmutableHashSet<GanttBarKey> BarKeys)
    {
        this.PageObjectKey = PageObjectKey;
        this.BarKeys = BarKeys;
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        IPageObjectSelection pageObjectSelection = GanttObjectSelection.Create(PageObjectKey) with
        {
            Bars = [..BarKeys.Select((p)=>new GanttBarSelection(p))]
        };

        return PageSelection.Create([pageObjectSelection]);
    }
}
