/*
 * Decides whether to offer the catch-all FilterSuggestion.Everything for a page object, based on
 * the type of its last selection result. Tables qualify when no modifier is selected and either no
 * cell or every cell is selected. Charts and Gantt objects qualify when the inspector reports no
 * sub-selections. Both legend result kinds qualify with no further check. At most one suggestion
 * is produced.
 */
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public sealed class EverythingFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionResultInspector _selectionInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public EverythingFilterSuggestor(ISelectionPipeline selectionPipeline, ISelectionResultInspector selectionInspector)
    {
        _selectionPipeline = selectionPipeline;
        _selectionInspector = selectionInspector;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (selectionResult is TableObjectSelectionResult tableObjectSelectionResult)
        {
            // Only if there is no modifier selection
            if (tableObjectSelectionResult.ModifierSelectionResult.ModifierSelections.IsEmpty)
            {
                var selectionTable = tableObjectSelectionResult.SelectionTable;
                var selectedCellCount = selectionTable.SelectedCellCount;

                // Only if nothing was selected, or everything was selected
                if (selectedCellCount == 0 || selectionTable.IsEveryCellSelected())
                {
                    yield return FilterSuggestion.Everything;
                }
            }
        }
        else if (selectionResult is ChartObjectSelectionResult chartObjectSelectionResult)
        {
            // Charts are not checked for cell counts or modifiers; only the inspector's
            // sub-selection answer decides.
            if (_selectionInspector.HasSubSelections(chartObjectSelectionResult) == false)
                yield return FilterSuggestion.Everything;
        }
        else if (selectionResult is GanttObjectSelectionResult ganttObjectSelectionResult)
        {
            if (_selectionInspector.HasSubSelections(ganttObjectSelectionResult) == false)
                yield return FilterSuggestion.Everything;
        }
        else
        {
            // Null and any result type not listed here fall through this check, so the iterator
            // ends empty.
            if (selectionResult is LegendPageObjectSelectionResult or ChartLegendObjectSelectionResult)
                yield return FilterSuggestion.Everything;
        }
    }
}
