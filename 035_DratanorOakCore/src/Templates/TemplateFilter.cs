/*
 * Bundles a search term, owner and crate lists, a filter type and a sort order as an immutable
 * record.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public sealed record TemplateFilter(
    string SearchTerm,
    FunctionalList<string> OwnerIds,
    FunctionalList<ICrateKey> Crates,
    ITemplate? IsolatedTemplate,
    TemplateFilterType FilterType,
    bool? OnlyLocal,
    TemplateSortingFunction SortingFunction = TemplateSortingFunction.NameAscending)
{
    /// <summary>
    /// Creates a fresh instance on each read, with an empty term and lists, no isolated template,
    /// All type and OnlyLocal unset.
    /// </summary>
    public static TemplateFilter Blank => new(string.Empty, FunctionalList<string>.Empty, FunctionalList<ICrateKey>.Empty, null, TemplateFilterType.All, null);
}
