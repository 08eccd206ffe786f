/*
 * Suggests a filter for the specific table cells in the current selection. It finds the table
 * selection result for the key directly, builds a cell-key filter from the selection table's
 * selected cells, names that filter through the naming service for the table's page object, and
 * yields it at score 1.0.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class SpecificCellsFilterSuggestor(ISelectionPipeline selectionPipeline, IFilterNaming filterNaming) : ISyntaxFilterSuggestor
{
    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var tableObjectSelectionResult = selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(pageObjectKey);
        
        // A page object that is not a table, or that has no result, gives null here and yields
        // nothing.
        if (tableObjectSelectionResult == null)
        {
            yield break;
        }
        
        var tableObjectResult = tableObjectSelectionResult.TableObjectResult;

        var selectedCellKeys = tableObjectSelectionResult.SelectionTable.SelectedCellKeys;
        var selectedCellStructureKeyCount = selectedCellKeys.Count;
        
        // An empty cell selection yields nothing, so a filter with no cells is never built.
        if (selectedCellStructureKeyCount > 0)
        {
            var filter = Filters.SpecificCellsFilter.Default.WithCellKeys(selectedCellKeys);
            
            var name = filterNaming.Resolve(tableObjectResult.PageObject.Key, filter);

            // This suggestor uses Penalize priority, unlike the Prefer priority used by the other
            // suggestors.
            SuggestionScore suggestionScore = new(1.0, SuggestionPriority.Penalize);
            yield return FilterSuggestion.CreateSimple(filter, name, inclusionType, suggestionScore);
        }
    }
}
