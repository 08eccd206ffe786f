/*
 * Suggests a value-axis filter from the page object's most recent selection. SuggestFilters looks
 * up the selection result for the key in the pipeline's last result, then checks a table path and
 * a chart path in turn; each path that reaches a single value-axis selection yields one preferred
 * filter at score 1.0, keyed to that axis.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class PlotValueAxisFilterSuggestor(ISelectionPipeline selectionPipeline) : ISyntaxFilterSuggestor
{
    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var pageObjectSelectionResult = selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);
        
        // ExclusiveOrDefault can give null and each ?. step can give null; any null along the
        // chain fails the type pattern, so this branch yields nothing.
        if (pageObjectSelectionResult is TableObjectSelectionResult tableObjectSelectionResult
            && tableObjectSelectionResult.ModifierSelectionResult.ModifierSelections.ExclusiveOrDefault()?.PlotSelection?.ValueAxisSelection is SingleValueAxisSelection valueAxisSelection)
        {
            SuggestionScore suggestionScore = new(1.0, SuggestionPriority.Prefer);
            yield return FilterSuggestion.CreateSimple(Filters.PlotSpecificValueAxisFilter.Default.WithKey(valueAxisSelection.ValueAxisKey), inclusionType, suggestionScore);
        }
        
        // The chart branch reads the value axis through nested property patterns; it is a separate
        // if, not an else, so both checks always run.
        if (pageObjectSelectionResult is ChartObjectSelectionResult { ChartObjectSelection.PlotSelection.ValueAxisSelection: SingleValueAxisSelection valueAxisSelection2 })
        {
            SuggestionScore suggestionScore = new(1.0, SuggestionPriority.Prefer);
            yield return FilterSuggestion.CreateSimple(Filters.PlotSpecificValueAxisFilter.Default.WithKey(valueAxisSelection2.ValueAxisKey), inclusionType, suggestionScore);
        }
    }
}
