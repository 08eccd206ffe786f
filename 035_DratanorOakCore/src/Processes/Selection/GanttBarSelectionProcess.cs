using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;

using System.Collections.Immutable;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// The GanttBarSelectionProcess resolves the Gantt object selection.
/// </summary>
/// <param name="RowKey">The row key.</param>
/// <param name="PageObjectKey">The Gantt object key.</param>
/// <param name="BarKey">The Gantt bar key.</param>
/// <param name="Mode">The selection mode.</param>
public sealed class GanttBarSelectionProcess(PageObjectKey PageObjectKey, StructureDimensionKey? RowKey, GanttBarKey? BarKey, SelectionMode Mode) : ISelectionProcess
{
    GanttObjectSelection Resolve(GanttObjectSelectionResult? lastResult, GanttObjectSelection selection)
    {
        // Both keys are needed; if either is null the selection stays as it was. Range works on
        // rows via RowKey, while Union and the default act on the single bar.
        return Mode switch
        {
            _ when RowKey is null => selection,
            _ when BarKey is null => selection,
            SelectionMode.Range when lastResult is not null => ResolveRange(lastResult, selection, RowKey.Value),
            SelectionMode.Union when lastResult is not null => ResolveUnion(selection, BarKey.Value),
            _ => GanttObjectSelection.Create(selection.PageObjectKey) with
            {
                Bars = ImmutableCollectionsMarshal.AsImmutableArray([new GanttBarSelection(BarKey.Value)]),
            }
        };
    }

    static GanttObjectSelection ResolveRange(GanttObjectSelectionResult lastResult, GanttObjectSelection selection, StructureDimensionKey key)
    {
        // Bars of all swimlanes are flattened in swimlane order so row positions match the visible
        // order.
        var bars = SelectRange(lastResult.GanttObjectResult.GanttObject.Structure.Swimlanes.SelectMany(x => x.Activities), selection, key);

        return GanttObjectSelection.Create(selection.PageObjectKey) with
        {
            Bars = bars
        };
    }

    /// <summary>
    /// If there is a selection containing an activity, this method will select the rows between the ganttBarSelection and
    /// the activity key. Checks both forward and backward to determine the correct range.
    /// </summary>
    public static ImmutableArray<GanttBarSelection> SelectRange(IEnumerable<GanttActivity> ganttActivities, GanttObjectSelection ganttObjectSelection, StructureDimensionKey activityKey)
    {
        ImmutableArray<GanttActivity> data = [.. ganttActivities];
        Int32 start = 0;

        // Stops at the first row that is the clicked row or owns a selected bar; if none, start
        // ends at data.Length.
        for (; start < data.Length; start++)
        {
            GanttActivity activity = data[start];

            if (activity.StructureKey == activityKey || ganttObjectSelection.Bars.Any(p => activity.Bars.Any(bar => bar.Key == p.Key)))
            {
                break;
            }
        }

        Int32 end = data.Length - 1;

        // Scanning down only to start keeps end from crossing it. end is raised by one so it
        // becomes an exclusive bound; if no row matches, end stays start - 1 and the slice is
        // empty.
        for (; end >= start; end--)
        {
            GanttActivity activity = data[end];

            if (data[end].StructureKey == activityKey || ganttObjectSelection.Bars.Any(p => activity.Bars.Any(r => r.Key == p.Key)))
            {
                end++;
                break;
            }
        }

        var resultStart = start;

        // Example: rows 2 to 5 match, so start 2, end 6, and the bars of rows 2..5 are returned in
        // reverse row order.
        return [.. data.Slice(resultStart, Math.Max(0, end - resultStart)).Reverse().SelectMany(x => x.Bars).Select(x => new GanttBarSelection(x.Key))];
    }

    static GanttObjectSelection ResolveUnion(GanttObjectSelection selection, GanttBarKey key)
    {
        GanttBarSelection barSelection = new(key);

        // A bar already selected is removed; otherwise it is added. Other parts such as activities
        // and columns are reset.
        if (selection.Bars.Contains(barSelection))
        {
            return GanttObjectSelection.Create(selection.PageObjectKey) with
            {
                Bars = selection.Bars.Remove(barSelection)
            };
        }

        return GanttObjectSelection.Create(selection.PageObjectKey) with
        {
            Bars = selection.Bars.Add(barSelection)
        };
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
