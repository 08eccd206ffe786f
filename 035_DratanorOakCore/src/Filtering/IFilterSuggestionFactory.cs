using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// Suggests filters for a page object from the filter library and its modifiers.
/// </summary>
public interface IFilterSuggestionFactory
{
    IEnumerable<FilterSuggestion> Suggest(PageObjectKey pageObjectKey, InclusionType inclusionType);
}
