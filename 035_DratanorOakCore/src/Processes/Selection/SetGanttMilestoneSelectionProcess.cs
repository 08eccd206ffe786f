/*
 * Turns a set of milestone keys into a page selection holding one Gantt object whose Milestones
 * list has one selection per key. The current selection passed to Resolve is not consulted.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class SetGanttMilestoneSelectionProcess : 
    IProcess<PageSelectionResult, PageSelection>
{
    private readonly PageObjectKey PageObjectKey;
    private readonly ImmutableHashSet<GanttMilestoneKey> GanttMilestoneKeys;

    public SetGanttMilestoneSelectionProcess(PageObjectKey PageObjectKey, ImmutableHashSet<GanttMilestoneKey> GanttMilestoneKeys)
    {
        this.PageObjectKey = PageObjectKey;
        this.GanttMilestoneKeys = GanttMilestoneKeys;
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        // The array is built first and then assigned in the with-expression; an empty key set
        // gives an empty milestone list.
        var milestones = ImmutableArray.ToImmutableArray(GanttMilestoneKeys.Select((m)=>new GanttMilestoneSelection(m)));

        IPageObjectSelection pageObjectSelection = GanttObjectSelection.Create(PageObjectKey) with
        {
             Milestones=milestones
        };

        return PageSelection.Create([pageObjectSelection]);
    }
}
