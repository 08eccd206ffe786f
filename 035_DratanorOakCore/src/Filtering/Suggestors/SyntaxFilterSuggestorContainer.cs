/*
 * Collects filter suggestions for one page object from each syntax suggestor, ranks them, then
 * appends the factory's default suggestions. The selection overloads take the pipeline's last
 * result down to one page object key and call the key overload.
 */
using System.Collections.Generic;
using System.Linq;

using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

public sealed class SyntaxFilterSuggestorContainer : ISyntaxFilterSuggestorContainer
{
	private readonly IFilterSuggestionFactory _filterSuggestionFactory;
	private readonly IResultInspector _resultInspector;
	private readonly ISelectionPipeline _selectionPipeline;
	private readonly ISyntaxFilterSuggestor[] _suggestors;

	public SyntaxFilterSuggestorContainer(IFilterSuggestionFactory filterSuggestionFactory, IEnumerable<IFilterSuggestor> filterSuggestors, ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
	{
		_filterSuggestionFactory = filterSuggestionFactory;
		_selectionPipeline = selectionPipeline;
		_resultInspector = resultInspector;
		// Only injected suggestors implementing the syntax interface are kept, once, at
		// construction.
		_suggestors = filterSuggestors.OfType<ISyntaxFilterSuggestor>().ToArray();
	}

	/// <summary>
	/// Chains each suggestor's output in injection order; suggestors run only when the result is
	/// enumerated.
	/// </summary>
	private IEnumerable<FilterSuggestion> GetTopSuggestions(PageObjectKey pageObjectKey, InclusionType inclusionType)
	{
		foreach (ISyntaxFilterSuggestor suggestor in _suggestors)
		{
			var suggestions = suggestor.SuggestFilters(pageObjectKey, inclusionType);
			foreach (var suggestion in suggestions)
			{
				yield return suggestion;
			}
		}
	}

	public IEnumerable<FilterSuggestion> SuggestFilters(InclusionType inclusionType) =>
		SuggestFilters(_selectionPipeline, inclusionType);

	public IEnumerable<FilterSuggestion> SuggestFilters(ISelectionPipeline selectionPipeline, InclusionType inclusionType)
	{
		var selection = selectionPipeline.LastResult.PageObjectSelections.ExclusiveOrDefault();
		if (selection is null)
		{
			return [];
		}

		return SuggestFilters(selection.PageObjectKey, inclusionType);
	}

	public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
	{
		var pageObjectResult = _resultInspector.FindPageObjectResult(pageObjectKey);
		// An empty sequence is returned when the inspector finds no result for the key.
		if (pageObjectResult == null)
		{
			return [];
		}

		// Scores 3 "b", 3 "a", 1 "c" order as a, b, c.
		var suggestions = GetTopSuggestions(pageObjectKey, inclusionType).OrderByDescending(x => x.Score).ThenBy(x => x.Name);
		var defaultSuggestions = _filterSuggestionFactory.Suggest(pageObjectKey, inclusionType).OrderBy(s => s.Name);
		// Union drops duplicates by FilterSuggestion equality, so a default equal to a ranked
		// suggestion appears once, in its ranked place, before the remaining defaults.
		return suggestions.Union(defaultSuggestions);
	}
}
