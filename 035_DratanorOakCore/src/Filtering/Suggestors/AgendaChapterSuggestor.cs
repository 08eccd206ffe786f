/*
 * Suggests an agenda chapter-state filter for the selected page object, based on the kind of
 * agenda sub-selection that the last selection pass produced. An active-chapter selection yields
 * the default state filter; a single-chapter or all-inactive selection yields that filter set to
 * Inactive. Any other case yields nothing.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class AgendaChapterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionResultInspector _selectionInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public AgendaChapterSuggestor(
        ISelectionPipeline selectionPipeline,
        ISelectionResultInspector selectionInspector)
    {
        _selectionPipeline = selectionPipeline;
        _selectionInspector = selectionInspector;
    }

    /// <summary>
    /// This is an iterator, so the selection pipeline is read only when the caller enumerates the
    /// result, and it produces at most one suggestion.
    /// </summary>
    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        // Both suggestions share score 1 with Prioritize priority.
        var score = new SuggestionScore(1, SuggestionPriority.Prioritize);

        var selectionResult = _selectionPipeline.LastResult
            .FindPageObjectResult<IAgendaPageObjectSelectionResult>(pageObjectKey);

        // Yields nothing when no agenda result is found for the key, when it has no agenda
        // selection, or when the inspector reports no sub-selections.
        if (selectionResult?.AgendaObjectSelection is not null && _selectionInspector.HasSubSelections(selectionResult))
        {
            switch (selectionResult.AgendaObjectSelection.SubSelection)
            {
                // AgendaChapterStateFilter.Default is used as is; its state comes from Default.
                case AgendaActiveChapterSelection:
                {
                    var activeFilter = AgendaChapterStateFilter.Default;
                    yield return FilterSuggestion.CreateSimple(activeFilter, activeFilter.Name, inclusionType, score);
                    break;
                }
                // Both selection kinds map to the same Inactive filter.
                case AgendaSingleChapterSelection:
                case AgendaAllInactiveChapterSelection:
                {
                    var activeFilter = AgendaChapterStateFilter.Default
                        .WithState(AgendaChapterState.Inactive);
                    yield return FilterSuggestion.CreateSimple(activeFilter, activeFilter.Name, inclusionType, score);
                    break;
                }
            }
        }
    }
}
