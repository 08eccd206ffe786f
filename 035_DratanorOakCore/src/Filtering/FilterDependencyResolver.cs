/*
 * Checks whether a filter suggestion would make a modifier or tag depend on itself. Both
 * WillLeadToCircularReference overloads merge the suggestion's include and exclude templates and
 * pass them to IsFiltersDependantOn. That method and the two IsModifierDependantOn overloads call
 * each other: a modifier filter leads to its modifier, found through the result inspector; a group
 * leads to its child modifiers; a tag filter leads to the tag's own include and exclude filters.
 * The answer is true as soon as the candidate key turns up anywhere on that path.
 */
using System.Collections.Generic;
using Grunt.Api.Models;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Filtering;

public sealed class FilterDependencyResolver : IFilterDependencyResolver
{
    /// <summary>
    /// Resolves modifier and tag keys; when a lookup returns null, that branch of the search ends
    /// with no match.
    /// </summary>
    private readonly IResultInspector _resultInspector;

    public FilterDependencyResolver(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// Stops at the first filter that reaches target. Filters other than ModifierFilter and
    /// TagFilter never match. Example: templates hold a ModifierFilter for A, A includes a
    /// TagFilter for T, and T includes a ModifierFilter for B; checking B walks A, then T, then B,
    /// and returns true.
    /// </summary>
    private bool IsFiltersDependantOn(IEnumerable<IFilter> filters, object target)
    {
        foreach (var filter in filters)
        {
            switch (filter)
            {
                case ModifierFilter modifierFilter:
                    if (IsModifierDependantOn(modifierFilter.ModifierKey, target))
                        return true;
                    break;
                case TagFilter tagFilter:
                {
                    var tag = _resultInspector.FindTag(tagFilter.TagKey);
                    if (tag != null)
                    {
                        // A TagKey target matches when this filter's tag is the target; otherwise
                        // the search goes on into that tag's filters.
                        if (target is TagKey tagKey && tagKey == tag.TagKey)
                            return true;

                        // Union removes duplicate filters, so a filter listed in both sets is
                        // checked once.
                        var tagFilters = tag.IncludedFilters.Union(tag.ExcludedFilters);
                        if (IsFiltersDependantOn(tagFilters, target))
                            return true;
                    }
                    break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Matches on the modifier's own key, then on any child of a group, and last on the modifier's
    /// include and exclude filters.
    /// </summary>
    private bool IsModifierDependantOn(IModifier from, object target)
    {
        if (from.ModifierCore.Key.Equals(target))
        {
            return true;
        }

        if (from is ModifierGroup modifierGroup)
        {
            foreach (var childModifier in modifierGroup.Modifiers)
            {
                if (IsModifierDependantOn(childModifier, target))
                {
                    return true;
                }
            }
        }

        var modifierFilters = from.ModifierCore.Include.Union(from.ModifierCore.Exclude);
        return IsFiltersDependantOn(modifierFilters, target);
    }

    /// <summary>
    /// The key is compared before the lookup, so a target key is found even if no modifier is
    /// stored for it.
    /// </summary>
    private bool IsModifierDependantOn(ModifierKey from, object target)
    {
        if (from.Equals(target))
        {
            return true;
        }

        var modifier = _resultInspector.FindModifier(from);
        if (modifier == null)
        {
            return false;
        }
        return IsModifierDependantOn(modifier, target);
    }

    /// <summary>
    /// Combines include and exclude templates, because either kind of filter can create the
    /// dependency.
    /// </summary>
    public bool WillLeadToCircularReference(FilterSuggestion filterSuggestion, ModifierKey candidateModifierKey)
    {
        var allFilters = filterSuggestion.IncludeTemplates.AddRange(filterSuggestion.ExcludeTemplates);
        return IsFiltersDependantOn(allFilters, candidateModifierKey);
    }

    public bool WillLeadToCircularReference(FilterSuggestion filterSuggestion, TagKey candidateTagKey)
    {
        var allFilters = filterSuggestion.IncludeTemplates.AddRange(filterSuggestion.ExcludeTemplates);
        return IsFiltersDependantOn(allFilters, candidateTagKey);
    }
}
