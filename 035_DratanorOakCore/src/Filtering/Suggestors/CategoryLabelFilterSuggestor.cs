/*
 * Offers a category-label filter for a page object when its last selection points at a
 * CategoryLabelAnnotation. It looks up the object's result in the selection pipeline's last result
 * and asks the inspector for the selected nodes. It then yields at most one suggestion.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class CategoryLabelFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionResultInspector _selectionInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public CategoryLabelFilterSuggestor(ISelectionPipeline selectionPipeline, ISelectionResultInspector selectionInspector)
    {
        _selectionPipeline = selectionPipeline;
        _selectionInspector = selectionInspector;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        // A null lookup ends the iterator with no suggestions.
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (selectionResult == null)
            yield break;

        // Distinct runs first, so many nodes that share one annotation count once before
        // MaybeExclusive narrows the sequence.
        var annotation = _selectionInspector.GetSelectedNodes(selectionResult).Select(x => x.Current.Annotation).Distinct().MaybeExclusive();

        if (annotation.HasValue && annotation.Value is CategoryLabelAnnotation)
        {
            // The label was actually selected
            var score = new SuggestionScore(1, SuggestionPriority.Prefer);
            // The CreateSimple overload without a name is used here, so no naming lookup takes
            // place.
            yield return FilterSuggestion.CreateSimple(CategoryLabelFilter.Default, inclusionType, score);
        }
    }
}
