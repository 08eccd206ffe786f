using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class CanUnhideSelectedColumnsEvaluator(ISelectionPipeline selectionPipeline) : ICanUnhideSelectedColumnsEvaluator
{
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline;
    /// <summary>
    /// The pipeline's own values are ignored; each emission only triggers a fresh read of
    /// LastResult, and StartWith gives subscribers an answer before the first selection change.
    /// </summary>
    public IObservable<bool> CanExecute => _selectionPipeline
        .Select(_ => Unit.Default)
        .StartWith(Unit.Default)
        .Select(_ => _selectionPipeline.LastResult)
        .Select(x => x.PageObjectSelections)
        .Select(CheckCanExecute)
        .DistinctUntilChanged();
    /// <summary>
    /// Only a single table selection whose cells all lie in selected whole columns can qualify.
    /// </summary>
    private bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelectionResults)
    {
        if (pageObjectSelectionResults.Length != 1)
            return false;

        if (pageObjectSelectionResults[0] is not TableObjectSelectionResult tableObjectSelectionResult)
            return false;

        var selectionTable = tableObjectSelectionResult.SelectionTable;
        var selectedCellKeys = selectionTable.SelectedCellKeys;
        var selectedStructureColumnKeys = selectionTable.SelectedColumnKeysSet;

        // At least one column must be selected.
        if (!selectedStructureColumnKeys.Any())
            return false;

        // No selected cells allowed for column selection.
        if (selectedCellKeys.Any(x => !selectedStructureColumnKeys.Contains(x.ColumnKey)))
            return false;

        // Special case, left-to-right selection starting in or with a hidden column and ending hidden column.
        // Will always enable hidden columns.

        var allColumns = tableObjectSelectionResult.TableObjectResult.Structure.AllColumns;
        // Empty selection and stray cells have already returned false, so reaching the all-hidden
        // case means showing anything is possible.
        var lastVisibleColumn = allColumns.Where(x => x.IsVisible).LastOrDefault();
        if (lastVisibleColumn is null)
            return true; // All columns are hidden, we can show at least one column.

        var lastVisibleColumnSelected = selectionTable.IsColumnSelected(lastVisibleColumn.StructureKey);
        // With columns at indexes 0..5 and the last visible at 3, the max 5 > 3 means hidden
        // columns sit beyond the selected edge.
        var floatingLastVisibleSelection =  allColumns.Max(x => x.Index) > lastVisibleColumn.Index;
        if (lastVisibleColumnSelected && floatingLastVisibleSelection )// We can move the view when the last visible column isn't the last absolute column. 
            return true;

        var firstVisibleColumn = allColumns.Where(x => x.IsVisible).FirstOrDefault();
        if (firstVisibleColumn is null)
            return true; // All columns are hidden, we can show at least one column.

        var firstVisibleColumnSelected = selectionTable.IsColumnSelected(firstVisibleColumn.StructureKey);
        // Index above zero means hidden columns precede the first visible one.
        var floatingFirstVisibleSelection = firstVisibleColumn.Index > 0;

        if (firstVisibleColumnSelected && floatingFirstVisibleSelection)// We can move the view when the first visible column isn't the first absolute column. 
            return true;


        // Check if there are adjacent hidden columns in the selection.
        var allColumnsArray = allColumns.Where(CheckColumnVisible).ToArray();
        // Neighbours in the selection with a gap between them whose columns are all hidden, e.g.
        // indexes 2 and 5 with 3 and 4 hidden, allow unhiding.
        for (var i = 0; i < allColumnsArray.Length-1; i++)
        {
            var leftColumn = allColumnsArray[i];
            var rightColumn = allColumnsArray[i+1];
            if(leftColumn.Index + 1 == rightColumn.Index)
                continue; // Adjacent index, cannot have hidden columns between.

            if (allColumns.Where(x=> x.Index > leftColumn.Index && x.Index < rightColumn.Index).All(x => !x.IsVisible))
                return true;
        }

        // Check if there are any hidden columns adjacent to the selected columns.
        var columns = allColumns.ToList();
        var visibleSelectedColumns = columns
            .Select((col, idx) => new { col, idx })
            .Where(x => CheckColumnVisible(x.col))
            .Select(x => x.idx)
            .ToList();

        // Here idx is the position in the list, not the column's Index, so neighbours are checked
        // by list order.
        foreach (var idx in visibleSelectedColumns)
        {
            if (idx > 0 && !columns[idx - 1].IsVisible)
                return true;
            if (idx < columns.Count - 1 && !columns[idx + 1].IsVisible)
                return true;
        }
        
        return false;

        // Despite its name this tests selection, not visibility.
        bool CheckColumnVisible(StructureDimensionResult x) => selectionTable.IsColumnSelected(x.StructureKey);
    }
}
