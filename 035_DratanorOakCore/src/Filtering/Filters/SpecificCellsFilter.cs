/*
 * Narrows syntax nodes down to a fixed set of table cells, identified by CellStructureKey values,
 * by handing that set to a SpecificCellsSelector. Instances are immutable: WithCellKeys and
 * WithFilterCore return new filters, and each constructor call builds a fresh selector from the
 * stored keys. Equality of filter data ignores selector identity and compares only the core
 * settings and the key sets.
 */
using System.Collections.Immutable;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class SpecificCellsFilter : IFilter, ISyntaxFilter
{
    /// <summary>
    /// Default holds an empty key set with the default core settings.
    /// </summary>
    public static SpecificCellsFilter Default { get; } = new(FilterCore.Default, ImmutableHashSet<CellStructureKey>.Empty);

    public static SpecificCellsFilter Create(FilterKey filterKey, params ImmutableHashSet<CellStructureKey> cellKeys)
    {
        return new SpecificCellsFilter(FilterCore.Create(filterKey), cellKeys);
    }

    private SpecificCellsFilter(FilterCore filterCore, ImmutableHashSet<CellStructureKey> cellKeys)
    {
        FilterCore = filterCore;
        CellKeys = cellKeys;

        _selector = new SpecificCellsSelector(CellKeys);
    }

    public ImmutableHashSet<CellStructureKey> CellKeys { get; }

    public FilterCore FilterCore { get; }

    private SpecificCellsSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.ObjectsList;

    public FilterKind Kind => FilterKind.Structure;

    public string Name => "Specific cells";

    public ISyntaxNodeSelector GetSelector()
    {
        // _selector is null only on an instance whose constructor never ran, such as one
        // materialized with SkipConstructor set; ??= then rebuilds it once from CellKeys.
        return _selector ??= new SpecificCellsSelector(CellKeys);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not SpecificCellsFilter specificCellsFilter)
        {
            return false;
        }

        // SetEquals compares contents, so two separately built sets holding the same two keys
        // count as equal.
        return FilterCore.IsDataEqual(specificCellsFilter.FilterCore) &&
               CellKeys.SetEquals(specificCellsFilter.CellKeys);
    }

    public SpecificCellsFilter WithCellKeys(ImmutableHashSet<CellStructureKey> cellKeys)
    {
        return new SpecificCellsFilter(FilterCore, cellKeys);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new SpecificCellsFilter(filterCore, CellKeys);
    }

    public sealed class Serializer : CompositeSerializer<SpecificCellsFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<ImmutableHashSet<CellStructureKey>>(1, nameof(CellKeys));
        }
    }
}
