/*
 * Suggests a preferred plot-specific auxiliary filter for a page object, based on the selection
 * pipeline's last result. Tables yield one only when exactly one modifier selection has exactly
 * one auxiliary selection; charts yield one when their plot selection has auxiliary selections.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

public class PlotAuxiliariesFilterSuggestor : ISyntaxFilterSuggestor
{
	private readonly ISelectionPipeline _selectionPipeline;

	public PlotAuxiliariesFilterSuggestor(ISelectionPipeline selectionPipeline)
	{
		_selectionPipeline = selectionPipeline;
	}
	
	public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
	{
		var result = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

		// Any other count of modifier or auxiliary selections yields no table suggestion.
		if (result is TableObjectSelectionResult { ModifierSelectionResult.ModifierSelections: { Count: 1 } modifierSelections } )
			if (modifierSelections[0].ModifierAuxiliarySelections is { Length: 1 } auxiliarySelections)
			{
				var suggestionScore = new SuggestionScore(1, SuggestionPriority.Prefer);
				yield return FilterSuggestion.CreateSimple(PlotSpecificAuxiliaryFilter.Default.WithKey(auxiliarySelections[0].ModifierAuxiliaryKey), inclusionType, suggestionScore);
			}

		if (result is ChartObjectSelectionResult { PlotSelectionResult.PlotSelection.AuxiliarySelections: not null } chartSelectionResult)
		{
			// The pattern above already required PlotSelectionResult to be non-null.
			var auxKey = chartSelectionResult.PlotSelectionResult!.PlotSelection.AuxiliarySelections.ModifierAuxiliaryKey;
			var suggestionScore = new SuggestionScore(1, SuggestionPriority.Prefer);
			yield return FilterSuggestion.CreateSimple(PlotSpecificAuxiliaryFilter.Default.WithKey(auxKey), inclusionType, suggestionScore);
		}
	}
}
