/*
 * Suggests the axis-title label filter when all selected nodes of the page object share one
 * annotation and it is an AxisTitleLabelAnnotation. The distinct annotations of the selection must
 * collapse to one value, and then one Prefer-scored suggestion is yielded.
 */
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class AxisTitleLabelFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionResultInspector _selectionInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public AxisTitleLabelFilterSuggestor(
        ISelectionPipeline selectionPipeline,
        ISelectionResultInspector selectionInspector)
    {
        _selectionPipeline = selectionPipeline;
        _selectionInspector = selectionInspector;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var selectionResult = _selectionPipeline.LastResult
            .FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        // No selection result for the key ends the iterator with no suggestion.
        if (selectionResult == null)
            yield break;

        // Distinct collapses nodes that share an annotation, so a selection of several title nodes
        // with the same annotation still counts as one. MaybeExclusive is relied on to give a
        // value only in the single-annotation case tested below.
        var selectedAnnotation = _selectionInspector
            .GetSelectedNodes(selectionResult)
            .Select(x => x.Current.Annotation)
            .Distinct()
            .MaybeExclusive();

        // Any other annotation type, or no single annotation, yields nothing.
        if (selectedAnnotation.HasValue && selectedAnnotation.Value is AxisTitleLabelAnnotation)
        {
            var score = new SuggestionScore(1, SuggestionPriority.Prefer);
            yield return FilterSuggestion
                .CreateSimple(AxisTitleLabelFilter.Default, inclusionType, score);
        }
    }
}
