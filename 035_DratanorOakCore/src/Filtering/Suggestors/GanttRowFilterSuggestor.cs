/*
 * Picks one row-based filter for a Gantt object from the activity rows in its last selection,
 * trying the most specific reading first. The selected keys are compared as sets, in order,
 * against the header row key, the global milestone row key, all activity rows across swimlanes,
 * and each swimlane's own activities. The first match decides the filter and gets Prioritize.
 * Anything else falls back to a plain RowsFilter at Penalize. An empty selection yields nothing.
 */
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class GanttRowFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly IFilterNaming _filterNaming;
    private readonly ISelectionPipeline _selectionPipeline;

    public GanttRowFilterSuggestor(ISelectionPipeline selectionPipeline, IFilterNaming filterNaming)
    {
        _selectionPipeline = selectionPipeline;
        _filterNaming = filterNaming;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (selectionResult is not GanttObjectSelectionResult gosr)
            yield break;

        // Selected activities are reduced to a set of keys, so duplicates vanish and the SetEquals
        // checks ignore order.
        var selectedRowKeys = gosr.GanttObjectSelection.Activities.Select(x => x.Key).ToImmutableHashSet();
        var ganttStructure = gosr.GanttObjectResult.GanttObject.Structure;
        // This lazy sequence of every activity key in every swimlane is only enumerated by the
        // content-row check below.
        var contentRowKeys = ganttStructure.Swimlanes.SelectMany(x => x.Activities.Select(a => a.StructureKey));
        // This finds the first swimlane whose activities match the selection exactly; it is
        // computed up front though only the fourth branch reads it. A swimlane with no activities
        // would match an empty selection, but the count check below discards that case.
        var fullSwimlane = ganttStructure.Swimlanes.Where(s => selectedRowKeys.SetEquals(s.Activities.Select(x => x.StructureKey))).FirstOrDefault();

        if (selectedRowKeys.Count > 0)
        {
            // The header and footer checks require the special row key alone; adding any other row
            // sends the selection further down the chain.
            if (selectedRowKeys.SetEquals(new [] { GanttStructure.HeaderRowKey }))
            {
                // Only the header row was selected
                // Suggest a GanttHeaderRowFilter
                var headerFilter = GanttHeaderRowFilter.Default;
                var score = new SuggestionScore(1, SuggestionPriority.Prioritize);

                yield return FilterSuggestion.CreateSimple(headerFilter, headerFilter.Name, inclusionType, score);
            }
            else if (selectedRowKeys.SetEquals(new [] { GanttStructure.GlobalMilestoneRowKey }))
            {
                // Only the footer row was selected
                // Suggest a GanttFooterRowFilter
                var footerFilter = GanttFooterRowFilter.Default;
                var score = new SuggestionScore(1, SuggestionPriority.Prioritize);

                yield return FilterSuggestion.CreateSimple(footerFilter, footerFilter.Name, inclusionType, score);
            }
            else if (selectedRowKeys.SetEquals(contentRowKeys))
            {
                // Only the content rows were selected
                // Suggest a RowTypeFilter(Content)
                var contentFilter = RowTypeFilter.Create(DimensionType.Content);
                var score = new SuggestionScore(1, SuggestionPriority.Prioritize);

                yield return FilterSuggestion.CreateSimple(contentFilter, contentFilter.Name, inclusionType, score);
            }
            else if (fullSwimlane != null)
            {
                // A whole swimlane was selected
                // Suggest a GanttSwimlanesFilter
                var swimlanesFilter = GanttSwimlanesFilter.Default.WithSwimlaneKeys(
                    ImmutableHashSet.Create(fullSwimlane.Key));
                // The name resolves against the page object key passed in, not one read from the
                // result.
                var swimlaneName = _filterNaming.Resolve(pageObjectKey, swimlanesFilter);
                var score = new SuggestionScore(1, SuggestionPriority.Prioritize);

                yield return FilterSuggestion.CreateSimple(
                    swimlanesFilter, swimlaneName, inclusionType, score);
            }
            else
            {
                // An arbitrary set of rows was selected
                // Suggest a regular RowsFilter
                var score = new SuggestionScore(1, SuggestionPriority.Penalize);

                var rowsFilter = RowsFilter.Default.WithDimensions(selectedRowKeys);
                // Several rows get a fixed label; one row is named through IFilterNaming.
                var rowsName = selectedRowKeys.Count > 1
                    ? "Selected rows"
                    : _filterNaming.Resolve(pageObjectKey, rowsFilter);

                yield return FilterSuggestion.CreateSimple(rowsFilter, rowsName, inclusionType, score);
            }
        }
    }
}
