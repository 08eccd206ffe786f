using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class CanUnhideSelectedRowsEvaluator(ISelectionPipeline selectionPipeline) : ICanUnhideSelectedRowsEvaluator
{
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline;
    /// <summary>
    /// Emissions only trigger a re-read of LastResult; StartWith gives an initial value and
    /// DistinctUntilChanged suppresses repeats.
    /// </summary>
    public IObservable<bool> CanExecute => _selectionPipeline
        .Select(_ => Unit.Default)
        .StartWith(Unit.Default)
        .Select(_ => _selectionPipeline.LastResult)
        .Select(x => x.PageObjectSelections)
        .Select(CheckCanExecute)
        .DistinctUntilChanged();
    /// <summary>
    /// Mirrors the column evaluator with rows; keep both in step when changing the rules.
    /// </summary>
    private bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelectionResults)
    {
        if (pageObjectSelectionResults.Length != 1)
            return false;

        if (pageObjectSelectionResults[0] is not TableObjectSelectionResult tableObjectSelectionResult)
            return false;

        var selectionTable = tableObjectSelectionResult.SelectionTable;
        var selectedCellKeys = selectionTable.SelectedCellKeys;
        var selectedStructureRowKeys = selectionTable.SelectedRowKeysSet;

        // At least one row must be selected.
        if (selectedStructureRowKeys.IsEmpty)
            return false;

        // No selected cells allowed for row selection.
        if (selectedCellKeys.Any(x => !selectedStructureRowKeys.Contains(x.RowKey)))
            return false;

        // Special case, selection starting in or with a hidden row and ending hidden row.
        // Will always enable hidden rows.
        var allRows = tableObjectSelectionResult.TableObjectResult.Structure.AllRows;

        var lastVisibleRow = allRows.LastOrDefault(x => x.IsVisible);
        if (lastVisibleRow is null)
            return true; // All rows are hidden, we can show at least one row.

        var lastVisibleRowSelected = selectionTable.IsRowSelected(lastVisibleRow.StructureKey);
        // With rows at indexes 0..9 and the last visible at 7, 9 > 7 means hidden rows follow the
        // selected edge.
        var floatingLastVisibleSelection = allRows.Max(x => x.Index) > lastVisibleRow.Index;
        if (lastVisibleRowSelected && floatingLastVisibleSelection) // We can move the view if the last visible row isn't the last absolute row. 
            return true;

        var firstVisibleRow = allRows.FirstOrDefault(x => x.IsVisible);
        if (firstVisibleRow is null)
            return true; // All rows are hidden, we can show at least one row.

        var firstVisibleRowSelected = selectionTable.IsRowSelected(firstVisibleRow.StructureKey);
        // A first visible row above index 0 means hidden rows precede it.
        var floatingFirstVisibleSelection = firstVisibleRow.Index > 0;

        if (firstVisibleRowSelected && floatingFirstVisibleSelection) // We can move the view if the first visible row isn't the first absolute row. 
            return true;

        // Check if there are adjacent hidden rows in the selection.
        var allRowsArray = allRows.Where(CheckRowVisible).ToArray();
        // Consecutive selected rows with a gap whose rows are all hidden, e.g. 4 and 8 with 5 to 7
        // hidden, allow unhiding.
        for (var i = 0; i < allRowsArray.Length - 1; i++)
        {
            var topRow = allRowsArray[i];
            var bottomRow = allRowsArray[i + 1];
            if (topRow.Index + 1 == bottomRow.Index)
                continue; // Rows have adjacent index, skip check.

            if (allRows.Where(x => x.Index > topRow.Index && x.Index < bottomRow.Index).All(x => !x.IsVisible))
                return true;
        }

        // Check if there are any hidden rows adjacent to the selected rows.
        var rows = allRows.ToList();
        var visibleRowIndices = rows
            .Select((row, idx) => new { row, idx })
            .Where(x => CheckRowVisible(x.row))
            .Select(x => x.idx)
            .ToList();

        // idx is the list position, so neighbours follow list order rather than the Index values.
        foreach (var idx in visibleRowIndices)
        {
            if (idx > 0 && !rows[idx - 1].IsVisible)
                return true;
            if (idx < rows.Count - 1 && !rows[idx + 1].IsVisible)
                return true;
        }

        return false;
        // Tests selection, not visibility, despite the name.
        bool CheckRowVisible(StructureDimensionResult x) => selectionTable.IsRowSelected(x.StructureKey);
    }
}
