/*
 * Suggests the auxiliary-label filter when every selected node of the page object carries an
 * auxiliary-label annotation. It gathers the paths of annotated nodes into a set, then tests the
 * selection against that set, and yields one Prefer-scored suggestion when every node matches.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class AuxiliaryLabelFilterSuggestor : ISyntaxFilterSuggestor
{
    private readonly ISelectionResultInspector _selectionInspector;
    private readonly ISelectionPipeline _selectionPipeline;

    public AuxiliaryLabelFilterSuggestor(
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

        // Each early exit ends the iterator with no suggestion.
        if (selectionResult == null)
            yield break;

        // A hash set makes each Contains check below cheap.
        var auxiliaryLabelsNodePaths = selectionResult
            .FindNodeBySelector(new AnnotationTypeSelector<AuxiliaryLabelAnnotation>())
            .ToImmutableHashSet();

        if (auxiliaryLabelsNodePaths.IsEmpty)
            yield break;

        var selectedNodes = _selectionInspector.GetSelectedNodes(selectionResult);
        // This check is needed because All returns true on an empty sequence, which would
        // otherwise suggest the filter with nothing selected.
        if (selectedNodes.Count == 0)
            yield break;

        // Mixed selections, where any node lacks the annotation, yield nothing.
        if (selectedNodes.All(s => auxiliaryLabelsNodePaths.Contains(s)))
        {
            var score = new SuggestionScore(1, SuggestionPriority.Prefer);
            yield return FilterSuggestion
                .CreateSimple(AuxiliaryLabelFilter.Default, inclusionType, score);
        }
    }
}
