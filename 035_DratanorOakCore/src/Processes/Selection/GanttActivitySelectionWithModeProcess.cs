/*
 * Works out which activities of one Gantt object are selected after a click on an activity row. It
 * starts from that object's previous selection result when the input holds one. The public Resolve
 * finds that prior result, and the private Resolve then dispatches on Mode to replace the
 * selection, extend it as a range, or toggle the clicked activity. Range and Union need a prior
 * result; without one they fall back to the default replace. The returned PageSelection holds only
 * this object's selection.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;

using System.Collections.Immutable;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// The GanttActivitySelectionWithModeProcess resolves the Gantt object selection.
/// </summary>
/// <param name="ActivityKey">The row key.</param>
/// <param name="PageObjectKey">The Gantt object key.</param>
/// <param name="Mode">The selection mode.</param>
public sealed class GanttActivitySelectionWithModeProcess(PageObjectKey PageObjectKey, StructureDimensionKey? ActivityKey, SelectionMode Mode) : ISelectionProcess
{
    static GanttObjectSelection ResolveDefault(GanttObjectSelection selection, StructureDimensionKey key)
    {
        // Clicking an activity that is already selected keeps the whole existing selection, so a
        // multi-selection survives the click; otherwise it is replaced by a fresh selection
        // holding just this activity.
        if (selection.Activities.Any(o => o.Key == key)) return selection;

        selection = GanttObjectSelection.Create(selection.PageObjectKey) with
        {
            Activities = ImmutableCollectionsMarshal.AsImmutableArray([new GanttActivitySelection(key)])
        };

        return selection;
    }

    GanttObjectSelection Resolve(GanttObjectSelectionResult? lastResult, GanttObjectSelection selection)
    {
        return Mode switch
        {
            _ when ActivityKey is null => selection,
            SelectionMode.Range when lastResult is not null => ResolveRange(lastResult, selection, ActivityKey.Value),
            SelectionMode.Union when lastResult is not null => ResolveUnion(selection, ActivityKey.Value),
            _ => ResolveDefault(selection, ActivityKey.Value),
        };
    }

    static GanttObjectSelection ResolveRange(GanttObjectSelectionResult lastResult, GanttObjectSelection selection, StructureDimensionKey key)
    {
        // Flattens activities across swimlanes in display order, then trims from the front, and
        // after reversing from the back, until it meets the clicked key or any already-selected
        // activity. Example: for A B C D E with B selected and D clicked, the result is D C B, in
        // reverse order; if nothing matches, the result is empty.
        var activities = lastResult.GanttObjectResult.GanttObject.Structure.Swimlanes.SelectMany(x => x.Activities)
            .SkipWhile(x => x.StructureKey != key && !selection.Activities.Any(p => x.StructureKey == p.Key))
            .Reverse().SkipWhile(x => x.StructureKey != key && !selection.Activities.Any(p => x.StructureKey == p.Key))
            .Select(x => new GanttActivitySelection(x.StructureKey)).ToImmutableArray();

        return GanttObjectSelection.Create(selection.PageObjectKey) with
        {
            Activities = activities
        };
    }

    static GanttObjectSelection ResolveUnion(GanttObjectSelection selection, StructureDimensionKey key)
    {
        GanttActivitySelection barSelection = new(key);

        // A union click on a selected activity removes it, and on any other activity appends it;
        // Pipe passes the new array into a freshly created selection, so only Activities carries
        // over.
        if (selection.Activities.Contains(barSelection))
        {
            selection = selection.Activities.Remove(barSelection).Pipe(activities => GanttObjectSelection.Create(selection.PageObjectKey) with
            {
                Activities = activities,
            });
        }
        else
        {
            selection = selection.Activities.Add(barSelection).Pipe(activities => GanttObjectSelection.Create(selection.PageObjectKey) with
            {
                Activities = activities,
            });
        }

        return selection;
    }

    /// <summary>
    /// Resolves the page selection.
    /// </summary>
    public PageSelection Resolve(PageSelectionResult input)
    {
        var lastGanttObjectSelection = input.PageObjectSelections.OfType<GanttObjectSelectionResult>()
            .FirstOrDefault(x => x.PageObjectKey == PageObjectKey);

        var selection = lastGanttObjectSelection?.GanttObjectSelection ?? GanttObjectSelection.Create(PageObjectKey);
        selection = Resolve(lastGanttObjectSelection, selection);

        IPageObjectSelection pageObjectSelection = selection;

        return PageSelection.Create([pageObjectSelection]);
    }
}
