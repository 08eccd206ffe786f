using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

/// <summary>
/// Collects the suggestions of every syntax filter suggestor for the selected page object.
/// </summary>
public interface ISyntaxFilterSuggestorContainer
{
    IEnumerable<FilterSuggestion> SuggestFilters(InclusionType inclusionType);
}
