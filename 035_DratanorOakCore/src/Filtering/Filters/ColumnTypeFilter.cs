/*
 * Describes a structure filter that picks out the columns of one DimensionType. It pairs a
 * FilterCore with that type and exposes a ColumnTypeSelector built from it. Both factories and
 * WithFilterCore go through the private constructor, so an instance never changes and a new core
 * always produces a new filter. The selector is cached per instance, and equality compares the
 * core data and the dimension type instead of references.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class ColumnTypeFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    public static ColumnTypeFilter Create(DimensionType dimensionType)
    {
        // Starts from FilterCore.Default; the overload below builds the core from a FilterKey
        // instead.
        return new ColumnTypeFilter(FilterCore.Default, dimensionType);
    }

    public static ColumnTypeFilter Create(FilterKey filterKey, DimensionType dimensionType)
    {
        return new ColumnTypeFilter(FilterCore.Create(filterKey), dimensionType);
    }

    private ColumnTypeFilter(FilterCore filterCore, DimensionType dimensionType)
    {
        // A null core is rejected here, so every instance made by the factories or by
        // WithFilterCore carries one.
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));
        DimensionType = dimensionType;
        _selector = CreateSelector(dimensionType);
    }

    public DimensionType DimensionType { get; }

    private ColumnTypeSelector _selector { get; set; }
    public FilterCore FilterCore { get; }
    public AbstractIcons Icon => AbstractIcons.Column;
    public FilterKind Kind => FilterKind.Structure;
    /// <summary>
    /// The enum member name is interpolated, so DimensionType.GanttPlotArea gives "GanttPlotArea
    /// columns".
    /// </summary>
    public string Name => $"{DimensionType} columns";

    private static ColumnTypeSelector CreateSelector(DimensionType dimensionType)
    {
        return new ColumnTypeSelector(dimensionType);
    }

    public ISyntaxNodeSelector GetSelector()
    {
        // The ??= handles an instance whose constructor did not run and so left _selector null;
        // the selector is then built from DimensionType once and kept.
        return _selector ??= CreateSelector(DimensionType);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not ColumnTypeFilter columnTypeFilter)
        {
            return false;
        }

        // Both parts must match, and a filter of any other type has already returned false.
        return FilterCore.IsDataEqual(columnTypeFilter.FilterCore) && DimensionType == columnTypeFilter.DimensionType;
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new ColumnTypeFilter(filterCore, DimensionType);
    }

    public sealed class Serializer : CompositeSerializer<ColumnTypeFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<DimensionType>(1, nameof(DimensionType));
        }
    }
}
