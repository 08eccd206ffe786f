/*
 * Suggests a filter limited to the milestones picked in the last selection of a Gantt object.
 * Their keys feed GanttSpecificMilestonesFilter, and the single suggestion gets a fixed score of 1
 * at Penalize priority.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

using System.Collections.Immutable;
using Dratanor.Foundation;
using Processes.Selection;
using Dratanor.Oak.Core.DocumentModel;
using StringHelper = Library.Helpers.StringHelper;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class GanttMilestoneFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionPipeline _selectionPipeline;

    public GanttMilestoneFilterSuggestor(ISelectionPipeline selectionPipeline) => _selectionPipeline = selectionPipeline;

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (selectionResult is not GanttObjectSelectionResult gosr)
            yield break;

        var milestoneSelections = gosr.GanttObjectSelection.Milestones;

        // No selected milestones, or a non-Gantt result above, means no suggestion.
        if (milestoneSelections.Length <= 0)
            yield break;

        // The hash set drops repeated keys before they reach the filter.
        var selectedMilestoneKeys = milestoneSelections.Select(m => m.Key).ToImmutableHashSet();
        var filter = GanttSpecificMilestonesFilter.Default.WithMilestoneKeys(selectedMilestoneKeys);
        var score = new SuggestionScore(1, SuggestionPriority.Penalize);
        // Pluralize receives the raw selection length, not the number of distinct keys, so two
        // entries for one milestone still count as two.
        string name = "Selected " + StringHelper.Pluralize("milestone", milestoneSelections.Length);

        yield return FilterSuggestion.CreateSimple(filter, name, inclusionType, score);
    }
}
