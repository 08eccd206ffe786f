/*
 * Describes a category filter for the first category, written as a record whose only state is its
 * FilterCore. All instances share one static FirstCategorySelector. Record equality and a
 * with-expression supply IsDataEqual and WithFilterCore.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed record FirstCategoryFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    public static FirstCategoryFilter Default { get; } = new FirstCategoryFilter(FilterCore.Default);

    /// <summary>
    /// One selector shared by every instance, so GetSelector never allocates.
    /// </summary>
    private static readonly FirstCategorySelector s_selector = new();

    private FirstCategoryFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; init; }
    public AbstractIcons Icon => AbstractIcons.Align;
    public FilterKind Kind => FilterKind.Categories;
    public string Name => "First category";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    /// <summary>
    /// Record Equals checks the exact type and compares FilterCore with its own Equals; null or
    /// another filter type gives false.
    /// </summary>
    public bool IsDataEqual(IFilter other) => Equals(other);

    /// <summary>
    /// The with-expression copies this record and replaces only FilterCore.
    /// </summary>
    public IFilter WithFilterCore(FilterCore filterCore) => this with { FilterCore = filterCore };

    public sealed class Serializer : CompositeSerializer<FirstCategoryFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
