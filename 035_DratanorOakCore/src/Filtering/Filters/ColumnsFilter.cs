/*
 * Describes a structure filter that matches any of a set of columns, each identified by a
 * StructureDimensionKey. The key set becomes one ColumnSelector per key, wrapped in an AnySelector
 * that the filter caches. Instances never change: WithDimensions and WithFilterCore return new
 * filters that reuse the part left unchanged.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class ColumnsFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    /// <summary>
    /// Shared instance holding FilterCore.Default and an empty key set.
    /// </summary>
    public static ColumnsFilter Default { get; } = new ColumnsFilter(FilterCore.Default, ImmutableHashSet<StructureDimensionKey>.Empty);

    /// <summary>
    /// Because of params the keys can be listed inline: Create(key, a, b, a) yields a set holding a
    /// and b once each.
    /// </summary>
    public static ColumnsFilter Create(FilterKey filterKey, params ImmutableHashSet<StructureDimensionKey> columnKeys)
    {
        return new ColumnsFilter(FilterCore.Create(filterKey), columnKeys);
    }

    private ColumnsFilter(FilterCore filterCore, ImmutableHashSet<StructureDimensionKey> dimensionKeys)
    {
        FilterCore = filterCore;
        DimensionKeys = dimensionKeys;
        _selector = CreateSelector(dimensionKeys);
    }

    public ImmutableHashSet<StructureDimensionKey> DimensionKeys { get; }

    private AnySelector _selector { get; set; }
    public FilterCore FilterCore { get; }
    public AbstractIcons Icon => AbstractIcons.Column;
    public FilterKind Kind => FilterKind.Structure;
    public string Name => "Column group";

    private static AnySelector CreateSelector(ImmutableHashSet<StructureDimensionKey> dimensionKeys)
    {
        // The ColumnSelectors follow the set's enumeration order, which a hash set does not
        // define; duplicate keys cannot occur.
        return AnySelector.Create(dimensionKeys.Select(x => new ColumnSelector(x)));
    }

    public ISyntaxNodeSelector GetSelector()
    {
        // Rebuilds the selector from DimensionKeys when the constructor did not run and _selector
        // is still null.
        return _selector ??= CreateSelector(DimensionKeys);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not ColumnsFilter columnsFilter)
        {
            return false;
        }

        // SetEquals ignores order, so key sets {a, b} and {b, a} count as equal.
        return FilterCore.IsDataEqual(columnsFilter.FilterCore) &&
            DimensionKeys.SetEquals(columnsFilter.DimensionKeys);
    }

    /// <summary>
    /// Keeps the current FilterCore and builds a fresh selector for the new keys.
    /// </summary>
    public ColumnsFilter WithDimensions(ImmutableHashSet<StructureDimensionKey> dimensionKeys)
    {
        return new ColumnsFilter(FilterCore, dimensionKeys);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new ColumnsFilter(filterCore, DimensionKeys);
    }

    public sealed class Serializer : CompositeSerializer<ColumnsFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<ImmutableHashSet<StructureDimensionKey>>(1, nameof(DimensionKeys));
        }
    }
}
