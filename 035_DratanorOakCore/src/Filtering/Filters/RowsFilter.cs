/*
 * Defines a structure filter that selects a group of rows named by a set of StructureDimensionKey
 * values. The constructor builds a RowsSelector from the set. GetSelector recreates it when it is
 * missing, as for instances restored by the serializer, which stores only FilterCore and
 * DimensionKeys. WithDimensions and WithFilterCore return new instances, and Default has an empty
 * key set and the default core.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class RowsFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    #region Fields/Properties

    public ImmutableHashSet<StructureDimensionKey> DimensionKeys { get; }

    public FilterCore FilterCore { get; }

    private RowsSelector _selector { get; set; }

    #endregion

    #region Construction and Destruction

    private RowsFilter(FilterCore filterCore, ImmutableHashSet<StructureDimensionKey> dimensionKeys)
    {
        FilterCore = filterCore;
        DimensionKeys = dimensionKeys;
        _selector = new RowsSelector(DimensionKeys);
    }

    #endregion

    #region Methods

    /// <summary>
    /// The params collection lets callers pass keys one by one, as in Create(key, a, b). The
    /// compiler gathers them into an ImmutableHashSet, so a key passed twice appears once.
    /// </summary>
    public static RowsFilter Create(FilterKey filterKey, params ImmutableHashSet<StructureDimensionKey> rowKeys)
    {
        return new RowsFilter(FilterCore.Create(filterKey), rowKeys);
    }

    #endregion

    #region IFilter Members

    public AbstractIcons Icon => AbstractIcons.RowFilter;

    public FilterKind Kind => FilterKind.Structure;

    public string Name => "Row group";

    public ISyntaxNodeSelector GetSelector()
    {
        return _selector ??= new RowsSelector(DimensionKeys);
    }

    #endregion

    #region IFilter<...> Members

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;

        if (other is not RowsFilter that) return false;

        // SetEquals ignores order and duplicates, so the sets {a, b} and {b, a} are data-equal.
        return FilterCore.IsDataEqual(that.FilterCore) &&
               DimensionKeys.SetEquals(that.DimensionKeys);
    }

    /// <summary>
    /// Keeps the current FilterCore and builds a fresh selector from the new set through the
    /// constructor.
    /// </summary>
    public RowsFilter WithDimensions(ImmutableHashSet<StructureDimensionKey> dimensionKeys) => new(FilterCore, dimensionKeys);

    #endregion
    #region IFilterCore<...> Members

    public IFilter WithFilterCore(FilterCore filterCore) => new RowsFilter(filterCore, DimensionKeys);
    #endregion

    #region Factories

    public static RowsFilter Default { get; } = new(FilterCore.Default, ImmutableHashSet.Create<StructureDimensionKey>());

    #endregion

    #region Serialization

    public sealed class Serializer : CompositeSerializer<RowsFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
            RegisterMember<ImmutableHashSet<StructureDimensionKey>>(1, "DimensionKeys");
        }
    }

    #endregion
}
