/*
 * Suggests a columns filter for a Gantt object, built from the columns picked in its last
 * selection. Non-Gantt results and empty column selections yield nothing; otherwise exactly one
 * suggestion is yielded.
 */
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class GanttColumnFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly IFilterNaming _filterNaming;
    private readonly ISelectionPipeline _selectionPipeline;

    public GanttColumnFilterSuggestor(ISelectionPipeline selectionPipeline, IFilterNaming filterNaming)
    {
        _selectionPipeline = selectionPipeline;
        _filterNaming = filterNaming;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (selectionResult is not GanttObjectSelectionResult gosr)
            yield break;

        var columnSelections = gosr.GanttObjectSelection.Columns;

        if (columnSelections.Length <= 0)
            yield break;

        // The keys go into a hash set, so a column listed twice counts once in the filter and in
        // the name check below.
        var selectedColumnKeys = columnSelections.Select(p => p.Key).ToImmutableHashSet();
        var columnsFilter = ColumnsFilter.Default.WithDimensions(selectedColumnKeys);
        // The score is a fixed 1 at Penalize priority, however much of the chart the columns
        // cover.
        var score = new SuggestionScore(1, SuggestionPriority.Penalize);
        // Several distinct columns get a fixed label. A single column is named by IFilterNaming
        // against the Gantt page object's key. The count is taken after deduplication, so two
        // entries for one column still resolve a name.
        string columnsName = selectedColumnKeys.Count > 1 ? "Selected columns" : _filterNaming.Resolve(selectionResult.PageObjectResult.PageObject.Key, columnsFilter);

        yield return FilterSuggestion.CreateSimple(columnsFilter, columnsName, inclusionType, score);
    }
}
