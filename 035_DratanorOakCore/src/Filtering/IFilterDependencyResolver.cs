using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// Tells whether a suggested filter would make a modifier or tag depend on itself.
/// </summary>
public interface IFilterDependencyResolver
{
    bool WillLeadToCircularReference(FilterSuggestion filterSuggestion, ModifierKey candidateModifierKey);

    bool WillLeadToCircularReference(FilterSuggestion filterSuggestion, TagKey candidateTagKey);
}
