/*
 * Suggests a filter limited to the processes picked in the last selection of a Gantt object. Their
 * keys feed GanttSpecificProcessFilter, and the single suggestion gets a fixed score of 1 at
 * Penalize priority.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using StringHelper = Library.Helpers.StringHelper;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class GanttProcessFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionPipeline _selectionPipeline;

    public GanttProcessFilterSuggestor(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (selectionResult is not GanttObjectSelectionResult gosr)
            yield break;

        var processSelections = gosr.GanttObjectSelection.Processes;

        // An empty process selection yields nothing, as does a non-Gantt result above.
        if (processSelections.Length <= 0)
            yield break;

        // The hash set removes duplicate keys before they reach the filter.
        var selectedProcessKeys = processSelections.Select(p => p.Key).ToImmutableHashSet();
        var filter = GanttSpecificProcessFilter.Default.WithProcessKeys(selectedProcessKeys);
        var score = new SuggestionScore(1, SuggestionPriority.Penalize);
        // The count given to Pluralize is the raw selection length, not the number of distinct
        // keys.
        string name = "Selected " + StringHelper.Pluralize("process", processSelections.Length);

        yield return FilterSuggestion.CreateSimple(filter, name, inclusionType, score);
    }
}
