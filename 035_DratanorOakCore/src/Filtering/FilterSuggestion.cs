/*
 * Holds one suggestion's include and exclude filter templates along with the data shown for it:
 * name, icon, category, aliases and score. CreateSimple builds a suggestion from a single filter.
 * CreateUniqueCore turns the templates into a ModifierCore for a chosen FilterDomain, using a new
 * modifier key and the cloner's output for each template array. Equality checks the templates and
 * the display fields, while the hash uses only the display fields.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// A template which can be used to create new <see cref="FilterModifier"/>s in different <see cref="FilterDomain"/>s.
/// </summary>
public sealed class FilterSuggestion
{
    /// <summary>
    /// Nothing but a suggestion for "Everything".
    /// </summary>
    public static readonly FilterSuggestion Everything = new(
        ImmutableArray<IFilter>.Empty,
        ImmutableArray<IFilter>.Empty,
        new SuggestionScore(1, SuggestionPriority.Prioritize),
        "Everything",
        AbstractIcons.Empty,
        "Common",
        ImmutableArray<string>.Empty,
        isSystemOwned: true);

    public static FilterSuggestion CreateSimple(
        IFilter filter,
        InclusionType inclusionType,
        SuggestionScore score)
    {
        // The filter's own Name becomes the suggestion's display name.
        return CreateSimple(filter, filter.Name, inclusionType, score);
    }

    public static FilterSuggestion CreateSimple(
        IFilter filter,
        string name,
        InclusionType inclusionType,
        SuggestionScore score)
    {
        var include = ImmutableArray<IFilter>.Empty;
        var exclude = ImmutableArray<IFilter>.Empty;

        // Only Exclude sends the filter to the exclude array; every other InclusionType includes
        // it. So exactly one of the two arrays holds the single filter and the other stays empty.
        // For example, Exclude gives include = [] and exclude = [filter].
        if (inclusionType == InclusionType.Exclude)
        {
            exclude = ImmutableArray.Create(filter);
        }
        else
        {
            include = ImmutableArray.Create(filter);
        }

        // Suggestions made this way all go into the "Top suggestions" category with no aliases.
        // They are not system owned, because isSystemOwned keeps its default of false.
        return new FilterSuggestion(
            include,
            exclude,
            score,
            name,
            filter.Icon,
            "Top suggestions",
            ImmutableArray<string>.Empty);
    }

    public FilterSuggestion(
        ImmutableArray<IFilter> includeTemplates,
        ImmutableArray<IFilter> excludeTemplates,
        SuggestionScore score,
        string name,
        AbstractIcons icon,
        string category,
        ImmutableArray<string> aliases,
        bool isSystemOwned = false)
    {
        // A default ImmutableArray wraps no array, so later Clone or sequence comparisons would
        // fail on it. An empty array is allowed; Everything uses one for both templates.
        if (includeTemplates.IsDefault)
        {
            throw new ArgumentException(
                $"Cannot use default immutable array",
                nameof(includeTemplates));
        }

        if (excludeTemplates.IsDefault)
        {
            throw new ArgumentException(
                $"Cannot use default immutable array",
                nameof(excludeTemplates));
        }

        IncludeTemplates = includeTemplates;
        ExcludeTemplates = excludeTemplates;
        IsSystemOwned = isSystemOwned;
        Score = score;
        Icon = icon;
        // Name and Category must not be null, because Equals calls Name.Equals and Category.Equals
        // on them directly.
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Category = category ?? throw new ArgumentNullException(nameof(category));
        Aliases = aliases;
    }

    /// <summary>
    /// Gets the search aliases.
    /// </summary>
    public ImmutableArray<string> Aliases { get; set; }

    /// <summary>
    /// Gets the category name.
    /// </summary>
    public string Category { get; }

    /// <summary>
    /// Gets the exclude templates.
    /// </summary>
    public ImmutableArray<IFilter> ExcludeTemplates { get; }

    /// <summary>
    /// Gets the icon.
    /// </summary>
    public AbstractIcons Icon { get; }

    /// <summary>
    /// Gets the include templates.
    /// </summary>
    public ImmutableArray<IFilter> IncludeTemplates { get; }

    /// <summary>
    /// Gets whether the suggestion is a seeded system suggestion (true) or from history (false).
    /// </summary>
    public bool IsSystemOwned { get; }

    /// <summary>
    /// Gets the friendly name.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the score.
    /// </summary>
    public SuggestionScore Score { get; }

    /// <summary>
    /// Creates a concrete <see cref="ModifierCore"/>.
    /// </summary>
    public ModifierCore CreateUniqueCore(
        FilterDomain domain,
        IUniqueCloner<ImmutableArray<IFilter>> uniqueCloner,
        IUniqueKeyGenerator<ModifierKey> uniqueKeyGenerator)
    {
        // Both collaborators are checked before any key is drawn, so a failed call does not use up
        // a key from the generator.
        if (uniqueCloner == null)
        {
            throw new ArgumentNullException(nameof(uniqueCloner));
        }

        if (uniqueKeyGenerator == null)
        {
            throw new ArgumentNullException(nameof(uniqueKeyGenerator));
        }

        // The key is drawn first, then each template array goes through the cloner. The
        // suggestion's own arrays are immutable, so repeated calls for different domains all start
        // from the same templates.
        var key = uniqueKeyGenerator.GetNext();
        var include = uniqueCloner.Clone(IncludeTemplates);
        var exclude = uniqueCloner.Clone(ExcludeTemplates);

        return ModifierCore.Create(key, domain, include, exclude);
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is not FilterSuggestion x)
        {
            return false;
        }

        // Template arrays are compared through IsSequenceDataEqual, and the other fields through
        // their own Equals. IsSystemOwned plays no part, so a system-owned suggestion and a
        // history suggestion with the same data compare equal.
        return
            IncludeTemplates.IsSequenceDataEqual(x.IncludeTemplates) &&
            ExcludeTemplates.IsSequenceDataEqual(x.ExcludeTemplates) &&
            Score.Equals(x.Score) &&
            Name.Equals(x.Name) &&
            Icon.Equals(x.Icon) &&
            Category.Equals(x.Category) &&
            Aliases.Equals(x.Aliases);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // The templates are left out of the hash. Suggestions that are equal already agree on
        // these five fields, so their hashes match.
        return HashCode.Combine(
            Aliases,
            Category,
            Icon,
            Name,
            Score);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        return Name;
    }
}
