/*
 * Suggests an agenda column filter when the last selection pass found an agenda column
 * sub-selection for the page object. It takes the one selected column key and builds a filter for
 * it, scored 1 with Prioritize priority; all other cases yield nothing.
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
public class AgendaColumnSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionResultInspector _selectionInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public AgendaColumnSuggestor(
        ISelectionPipeline selectionPipeline,
        ISelectionResultInspector selectionInspector)
    {
        _selectionPipeline = selectionPipeline;
        _selectionInspector = selectionInspector;
    }

    /// <summary>
    /// An iterator that yields at most one suggestion and reads the pipeline only when enumerated.
    /// </summary>
    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var score = new SuggestionScore(1, SuggestionPriority.Prioritize);

        var selectionResult = _selectionPipeline.LastResult
            .FindPageObjectResult<IAgendaPageObjectSelectionResult>(pageObjectKey);

        // A missing result, a missing agenda selection or a missing sub-selection yields nothing.
        if (selectionResult?.AgendaObjectSelection is not null && _selectionInspector.HasSubSelections(selectionResult))
        {
            if (selectionResult.AgendaObjectSelection.SubSelection is AgendaColumnSelection columnSelection)
            {
                // Each key is cast to a nullable so that the default of ExclusiveOrDefault is null
                // and not a real key value. HasValue then tells a found key apart from no result.
                var maybeKey = columnSelection.SelectedKeys.Select(x => (AgendaStructureColumnKey?)x).ExclusiveOrDefault();
                if (maybeKey.HasValue)
                {
                    var filter = AgendaColumnFilter.Create(maybeKey.Value);

                    yield return FilterSuggestion.CreateSimple(filter, filter.Name, inclusionType, score);
                }
            }
        }
    }
}
