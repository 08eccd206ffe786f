/*
 * Updates the column selection of one Gantt object after a click on a column, using that object's
 * previous selection result from the input when there is one. Mode decides between replacing the
 * selection with the clicked column, selecting the contiguous run of columns up to it, or toggling
 * it. Range and Union fall back to replacing when no prior result exists, and a null key leaves
 * the selection as it was.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;

using System.Collections.Immutable;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// The GanttColumnSelectionProcess resolves the Gantt object selection.
/// </summary>
/// <param name="ColumnKey">The column key.</param>
/// <param name="PageObjectKey">The Gantt object key.</param>
/// <param name="Mode">The selection mode.</param>
public sealed class GanttColumnSelectionProcess(PageObjectKey PageObjectKey, StructureDimensionKey? ColumnKey, SelectionMode Mode) : ISelectionProcess
{
    GanttObjectSelection Resolve(GanttObjectSelectionResult? lastResult, GanttObjectSelection selection)
    {
        return Mode switch
        {
            _ when ColumnKey is null => selection,
            SelectionMode.Range when lastResult is not null => ResolveRange(lastResult, selection, ColumnKey.Value),
            SelectionMode.Union when lastResult is not null => ResolveUnion(selection, ColumnKey.Value),
            _ => GanttObjectSelection.Create(selection.PageObjectKey) with
            {
                Columns = ImmutableCollectionsMarshal.AsImmutableArray([new GanttColumnSelection(ColumnKey.Value)]),
            }
        };
    }

    static GanttObjectSelection ResolveRange(GanttObjectSelectionResult lastResult, GanttObjectSelection selection, StructureDimensionKey key)
    {
        var columns = SelectRange(lastResult.GanttObjectResult.GanttObject.Structure.Columns, selection, key);

        return GanttObjectSelection.Create(selection.PageObjectKey) with
        {
            Columns = columns
        };
    }

    /// <summary>
    /// If there is a selection containing a column, this method will select the columns between the selected columns and
    /// the column key. Checks both forward and backward to determine the correct range.
    /// </summary>
    static ImmutableArray<GanttColumnSelection> SelectRange(ImmutableList<GanttColumn> columns, GanttObjectSelection ganttObjectSelection, StructureDimensionKey columnKey)
    {
        // Views the already-selected columns as a span of their keys, so each structure column can
        // be tested by key.
        var columnKeys = ganttObjectSelection.Columns.AsSpan().Reinterpret<GanttColumnSelection, StructureDimensionKey>();

        // start is the first column that is either clicked or already selected, and end is the
        // last such column at or after start, so the inclusive range covers every selected column
        // plus the clicked one. Example: for A B C D E with B selected and D clicked, start is 1
        // and end is 3, giving B C D in forward order; with B and E selected and C clicked, the
        // range is B through E.
        Int32 start = 0;
        for (; start < columns.Count; start++)
        {
            if (columns[start].StructureKey == columnKey || columnKeys.Contains(columns[start].StructureKey))
                break;
        }

        Int32 end = columns.Count - 1;
        // If no column matches, start equals Count and end stays Count - 1, so the loop below adds
        // nothing and the range is empty.
        for (; end >= start; end--)
        {
            if (columns[end].StructureKey == columnKey || columnKeys.Contains(columns[end].StructureKey))
                break;
        }

        ImmutableArray<GanttColumnSelection>.Builder builder = ImmutableArray.CreateBuilder<GanttColumnSelection>();

        for (Int32 i = start; i <= end; i++)
        {
            builder.Add(new GanttColumnSelection(columns[i].StructureKey));
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Toggles the column: removes it if already selected, otherwise adds it.
    /// </summary>
    static GanttObjectSelection ResolveUnion(GanttObjectSelection selection, StructureDimensionKey key)
    {
        // Removes only the first matching entry, found by index; a column that is not found is
        // appended at the end.
        Int32 index = selection.Columns.IndexOf(new GanttColumnSelection(key));

        return GanttObjectSelection.Create(selection.PageObjectKey) with
        {
            Columns = index >= 0 ? selection.Columns.RemoveAt(index) : selection.Columns.Add(new GanttColumnSelection(key))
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
