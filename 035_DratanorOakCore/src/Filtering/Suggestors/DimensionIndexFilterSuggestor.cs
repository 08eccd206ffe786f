/*
 * Suggests a column filter, a row filter, or both for a table object, drawn from the rows and
 * columns its last selection touched. Only a TableObjectSelectionResult qualifies. Its selection
 * table supplies the selected column and row key sets and the selected cells. Each score is the
 * share of selected cells that lie in the chosen columns or rows. IFilterNaming resolves a display
 * name against the table's page object key. Columns are yielded before rows.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class DimensionIndexFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly IFilterNaming _filterNaming;
    private readonly ISelectionPipeline _selectionPipeline;

    public DimensionIndexFilterSuggestor(ISelectionPipeline selectionPipeline, IFilterNaming filterNaming)
    {
        _selectionPipeline = selectionPipeline;
        _filterNaming      = filterNaming;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        // Null and every other result type fail this pattern and yield nothing.
        if (selectionResult is not TableObjectSelectionResult tableSelectionResult)
            yield break;

        var tableObjectResult = tableSelectionResult.TableObjectResult;
        var selectionTable    = tableSelectionResult.SelectionTable;

        // The same set serves as the membership test in the score and as the filter's dimensions.
        var selectedColumnKeys = selectionTable.SelectedColumnKeysSet;

        if (selectedColumnKeys.Count != 0)
        {
            // At least part of a single column was selected
            // Suggest a column filter
            var scoreValue = selectionTable.SelectedCellCount != 0
                ? (double)selectionTable.SelectedCellKeys.Where(x => selectedColumnKeys.Contains(x.ColumnKey)).Count() / selectionTable.SelectedCellCount
                : 1;
            var score = new SuggestionScore(scoreValue, SuggestionPriority.Prefer);

            var columnsFilter = ColumnsFilter.Default.WithDimensions(selectedColumnKeys);
            // The name is resolved against the table's own page object key, taken from the
            // selection result rather than the key passed in.
            var columnsName = _filterNaming.Resolve(tableObjectResult.PageObject.Key, columnsFilter);

            yield return FilterSuggestion.CreateSimple(columnsFilter, columnsName, inclusionType, score);
        }

        // This is checked on its own rather than as an else branch, so a selection that spans both
        // columns and rows yields two suggestions.
        var selectedRowKeys = selectionTable.SelectedRowKeysSet;

        if (selectedRowKeys.Count != 0)
        {
            // At least part of a single row was selected
            // Suggest a row filter
            var scoreValue = selectionTable.SelectedCellCount != 0
                ? (double)selectionTable.SelectedCellKeys.Where(x => selectedRowKeys.Contains(x.RowKey)).Count() / selectionTable.SelectedCellCount
                : 1;
            var score = new SuggestionScore(scoreValue, SuggestionPriority.Prefer);

            var rowsFilter = RowsFilter.Default.WithDimensions(selectedRowKeys);
            var rowsName = _filterNaming.Resolve(tableObjectResult.PageObject.Key, rowsFilter);

            yield return FilterSuggestion.CreateSimple(rowsFilter, rowsName, inclusionType, score);
        }
    }
}
