/*
 * Offers a value-axis-label filter for a page object when the selection in the pipeline's latest
 * result comes down to one annotation and that annotation marks a value axis label.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class ValueAxisLabelFilterSuggestor : ISyntaxFilterSuggestor
{
	private readonly ISelectionResultInspector _selectionInspector;
	private readonly ISelectionPipeline _selectionPipeline;

	public ValueAxisLabelFilterSuggestor(
		ISelectionPipeline selectionPipeline,
		ISelectionResultInspector selectionInspector)
	{
		_selectionPipeline = selectionPipeline;
		_selectionInspector = selectionInspector;
	}

	public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
	{
		var pageObjectResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);
		if (pageObjectResult is null)
		{
			yield break;
		}

		// Distinct collapses equal annotations, so several selected nodes that share one
		// annotation count once. The code then acts only when MaybeExclusive returns a value.
		var annotation = _selectionInspector.GetSelectedNodes(pageObjectResult)
			.Select(x => x.Current.Annotation)
			.Distinct()
			.MaybeExclusive();

		// Mixed selections and other annotation types produce no suggestion.
		if (annotation.HasValue && annotation.Value is ValueAxisLabelAnnotation)
		{
			var score = new SuggestionScore(1, SuggestionPriority.Prefer);

			yield return FilterSuggestion.CreateSimple(ValueAxisLabelFilter.Default, inclusionType, score);
		}
	}
}
