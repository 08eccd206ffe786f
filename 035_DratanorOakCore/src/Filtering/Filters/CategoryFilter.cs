/*
 * Describes a category filter that selects syntax nodes under one or more structure dimension
 * keys, carrying a display name supplied by the caller. Its selector is an AnySelector over one
 * DescendantOfCategorySelector per key, built in the constructor and rebuilt from Categories when
 * absent. Create makes a single-key filter, and WithFilterCore keeps the name and keys.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class CategoryFilter : IFilter
{
    public static CategoryFilter Create(StructureDimensionKey key, string name)
        => new(FilterCore.Default, name, [key]);

    private CategoryFilter(
        FilterCore filterCore,
        string name,
        ImmutableArray<StructureDimensionKey> categories)
    {
        // A null core is rejected up front, because IsDataEqual calls into FilterCore and copies
        // pass it on.
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));
        Name = name;
        Categories = categories;
        _selector = CreateSelector(categories);
    }

    public ImmutableArray<StructureDimensionKey> Categories { get; }

    public FilterCore FilterCore { get; }

    AnySelector? _selector;

    public AbstractIcons Icon
        => AbstractIcons.GridCategory;

    public FilterKind Kind
        => FilterKind.Categories;

    public string Name { get; }

    /// <summary>
    /// Builds one category selector per key and combines them, so a node under any of the keys
    /// matches. For example, keys A and B produce an AnySelector over an A selector and a B
    /// selector.
    /// </summary>
    static AnySelector CreateSelector(ImmutableArray<StructureDimensionKey> categories) =>
        AnySelector.Create(categories.Select(x => new DescendantOfCategorySelector(x)));

    public ISyntaxNodeSelector GetSelector() => _selector ??= CreateSelector(Categories);

    /// <summary>
    /// Categories must match in order, so [A, B] and [B, A] count as different, and the display
    /// names must match too.
    /// </summary>
    public bool IsDataEqual(IFilter? other)
        => ReferenceEquals(this, other) 
        || other is CategoryFilter td 
        && FilterCore.IsDataEqual(td.FilterCore)
        && Name == td.Name
        && Categories.SequenceEqual(td.Categories);

    public IFilter WithFilterCore(FilterCore filterCore)
        => new CategoryFilter(filterCore, Name, Categories);

    public sealed class Serializer : CompositeSerializer<CategoryFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
            RegisterMember(1, nameof(Name));
            RegisterMember(2, nameof(Categories));
        }
    }
}
