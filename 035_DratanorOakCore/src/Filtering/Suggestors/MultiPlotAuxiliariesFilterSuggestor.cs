/*
 * Suggests a PlotMultipleAuxiliariesFilter listing the plot auxiliaries picked in the last
 * selection of a table or chart. For tables it reads the auxiliary keys of the sole modifier
 * selection and needs more than one of them. For charts it resolves the keys from the plot
 * selection's auxiliary selections against the plot definition. Other result types yield nothing.
 * Each path yields at most one suggestion, scored 1 at Prefer priority.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

using System.Collections.Immutable;
using Processes.Selection;
using Dratanor.Oak.Core.DocumentModel;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class MultiPlotAuxiliariesFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionPipeline _selectionPipeline;

    public MultiPlotAuxiliariesFilterSuggestor(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (selectionResult is TableObjectSelectionResult tableObjectSelectionResult)
        {
            var modifierSelections = tableObjectSelectionResult.ModifierSelectionResult.ModifierSelections;

            // Zero or several modifier selections give no suggestion; only a lone modifier's
            // auxiliaries are read.
            if (modifierSelections.Count == 1)
            {
                ImmutableArray<ModifierAuxiliaryKey> auxiliaryKeys = modifierSelections[0].ModifierAuxiliarySelections.Select(x => x.Key).ToImmutableArray();

                // At least two keys are needed: one selected auxiliary yields nothing, while two
                // yield the filter.
                if (auxiliaryKeys.Length > 1)
                {
                    // Auxiliaries are selected
                    // Suggest a PlotMultipleAuxiliariesFilter (Because single auxiliary filtering is a special/standard case)
                    var score = new SuggestionScore(1, SuggestionPriority.Prefer);

                    yield return FilterSuggestion.CreateSimple(PlotMultipleAuxiliariesFilter.Default.WithKeys(auxiliaryKeys), inclusionType, score);
                }
            }
        }
        else if (selectionResult is ChartObjectSelectionResult chartObjectSelectionResult)
        {
            // A chart without a plot selection result leaves this null and skips the branch.
            var auxiliarySelection = chartObjectSelectionResult.PlotSelectionResult?.PlotSelection.AuxiliarySelections;

            if (auxiliarySelection != null)
            {
                // PlotSelectionResult cannot be null here, since the auxiliary selection was
                // reached through it. Without a plot definition the keys cannot be resolved, so
                // the iterator ends.
                var plot = chartObjectSelectionResult.PlotSelectionResult.PlotDefinitionResult?.PlotDefinition;

                if (plot == null)
                    yield break;

                // Keys are resolved against the plot definition, and no count check follows, so
                // the filter takes however many keys this returns.
                var auxKeys = auxiliarySelection.ResolveAuxiliaryKeys(plot).ToImmutableArray();

                // Auxiliaries are selected
                // Suggest a PlotMultipleAuxiliariesFilter (Because single auxiliary filtering is a special/standard case)
                var score = new SuggestionScore(1, SuggestionPriority.Prefer);

                yield return FilterSuggestion.CreateSimple(PlotMultipleAuxiliariesFilter.Default.WithKeys(auxKeys), inclusionType, score);
            }
        }
    }
}
