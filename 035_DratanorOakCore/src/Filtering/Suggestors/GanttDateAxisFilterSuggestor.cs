/*
 * Offers the Gantt date-axis filter when the last selection of a Gantt object included its date
 * axis. It yields one suggestion with a fixed name and a score of 1 at Prioritize priority.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Filtering.Filters;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

using Processes.Selection;
using Dratanor.Oak.Core.DocumentModel;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class GanttDateAxisFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionPipeline _selectionPipeline;

    public GanttDateAxisFilterSuggestor(ISelectionPipeline selectionPipeline) => _selectionPipeline = selectionPipeline;

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        // Null results, non-Gantt results and Gantt selections without the axis all stop here.
        if (selectionResult is not GanttObjectSelectionResult gosr || !gosr.GanttObjectSelection.AxisSelected)
            yield break;

        var axisFilter = GanttDateAxisFilter.Default;
        var score = new SuggestionScore(1, SuggestionPriority.Prioritize);
        // The name is a fixed literal, so no naming service is injected.
        var name = "Date axis";

        yield return FilterSuggestion.CreateSimple(axisFilter, name, inclusionType, score);
    }
}
