/*
 * Suggests an auxiliary filter when exactly one plot auxiliary is selected in a table or chart.
 * SuggestFilters reads the page object's result from the pipeline's last result. A table needs one
 * modifier selection that holds one auxiliary selection, and a chart needs its plot selection's
 * auxiliary selections to be a SingleAuxiliarySelection. In either case one preferred suggestion
 * at score 1.0, keyed to that auxiliary, is yielded.
 */
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class SinglePlotAuxiliaryFilterSuggestor(ISelectionPipeline selectionPipeline) : ISyntaxFilterSuggestor
{
    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var pageObjectSelectionResult = selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);
        
        if (pageObjectSelectionResult is TableObjectSelectionResult tableObjectSelectionResult)
        {
            var modifierSelections = tableObjectSelectionResult.ModifierSelectionResult.ModifierSelections;
            // Both counts must be exactly 1: zero selections, two selected modifiers, or two
            // auxiliaries on one modifier all yield nothing.
            if (modifierSelections.Count == 1)
            {
                var singleAuxiliarySelections = modifierSelections[0].ModifierAuxiliarySelections;
                if (singleAuxiliarySelections.Length == 1)
                {
                    SuggestionScore suggestionScore = new(1.0, SuggestionPriority.Prefer);
                    yield return FilterSuggestion.CreateSimple(Filters.PlotSpecificAuxiliaryFilter.Default.WithKey(singleAuxiliarySelections[0].Key), inclusionType, suggestionScore);
                }
            }
        }
        else if (pageObjectSelectionResult is ChartObjectSelectionResult { PlotSelectionResult.PlotSelection.AuxiliarySelections: SingleAuxiliarySelection auxiliarySelection })
        {
            SuggestionScore suggestionScore = new(1.0, SuggestionPriority.Prefer);
            yield return FilterSuggestion.CreateSimple(Filters.PlotSpecificAuxiliaryFilter.Default.WithKey(auxiliarySelection.Key), inclusionType, suggestionScore);
        }
    }
}
