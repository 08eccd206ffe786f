/*
 * Represents a structure filter that keeps rows of one DimensionType. Instances come from the two
 * Create factories, with either the default FilterCore or one built from a FilterKey. The
 * constructor rejects a null FilterCore and builds a RowTypeSelector for the type. GetSelector
 * rebuilds that selector when it is missing, as for an instance the serializer restores without
 * calling the constructor.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class RowTypeFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    public DimensionType DimensionType { get; }

    public FilterCore FilterCore { get; }

    private RowTypeSelector _selector { get; set; }


    #region Construction and Destruction

    private RowTypeFilter(FilterCore filterCore, DimensionType dimensionType)
    {
        // Throws ArgumentNullException for a null core, so every instance built through the
        // constructor has a FilterCore that IsDataEqual can dereference.
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));
        DimensionType = dimensionType;
        _selector = new RowTypeSelector(DimensionType);
    }

    #endregion

    #region Methods

    public static RowTypeFilter Create(DimensionType dimensionType)
    {
        return new RowTypeFilter(FilterCore.Default, dimensionType);
    }

    public static RowTypeFilter Create(FilterKey filterKey, DimensionType dimensionType)
    {
        return new RowTypeFilter(FilterCore.Create(filterKey), dimensionType);
    }

    #endregion

    #region IFilter Members

    public AbstractIcons Icon => AbstractIcons.RowFilter;

    public FilterKind Kind => FilterKind.Structure;

    /// <summary>
    /// The display name is the string form of DimensionType followed by " rows".
    /// </summary>
    public string Name => $"{DimensionType} rows";

    public ISyntaxNodeSelector GetSelector()
    {
        // The private setter lets ??= cache the rebuilt selector on instances where the
        // constructor was skipped.
        return _selector ??= new RowTypeSelector(DimensionType);
    }

    #endregion

    #region IFilter<...> Members

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;

        if (other is not RowTypeFilter that) return false;

        // Both the core's data and the dimension type must match; the cached selector plays no
        // part.
        return FilterCore.IsDataEqual(that.FilterCore) &&
               DimensionType == that.DimensionType;
    }

    #endregion
    #region IFilterCore<...> Members

    public IFilter WithFilterCore(FilterCore filterCore) => new RowTypeFilter(filterCore, DimensionType);
    #endregion

    #region Serialization

    public sealed class Serializer : CompositeSerializer<RowTypeFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
            RegisterMember<DimensionType>(1, "DimensionType");
        }
    }

    #endregion
}
