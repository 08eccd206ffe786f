using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

/// <summary>
/// Suggests filters of the syntax tree for what is selected in a page object.
/// </summary>
public interface ISyntaxFilterSuggestor : IFilterSuggestor
{
    IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType);
}
