/*
 * Describes a structure filter for empty rows or empty columns, chosen by a DimensionDirection and
 * backed by an EmptyDimensionSelector for that direction. Create always starts from
 * FilterCore.Default. A different core is applied afterwards through WithFilterCore, which builds
 * a new instance. The display name and the equality check both depend on the direction.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class EmptyDimensionFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    public static EmptyDimensionFilter Create(DimensionDirection direction)
    {
        return new EmptyDimensionFilter(FilterCore.Default, direction);
    }

    private EmptyDimensionFilter(FilterCore filterCore, DimensionDirection dimensionDirection)
    {
        FilterCore = filterCore;
        DimensionDirection = dimensionDirection;
        // Built from the property assigned just above, so the selector and DimensionDirection
        // agree.
        _selector = new EmptyDimensionSelector(DimensionDirection);
    }

    public DimensionDirection DimensionDirection { get; }

    private EmptyDimensionSelector _selector { get; set; }
    public FilterCore FilterCore { get; }
    public AbstractIcons Icon => AbstractIcons.MinusSquare;

    public FilterKind Kind => FilterKind.Structure;

    public string Name
    {
        get
        {
            // Only Column gets the column label; any other direction falls through to "Empty
            // rows".
            if (DimensionDirection == DimensionDirection.Column)
            {
                return "Empty columns";
            }
            return "Empty rows";
        }
    }

    public ISyntaxNodeSelector GetSelector()
    {
        // When the constructor did not run, _selector is null and is rebuilt here from
        // DimensionDirection.
        return _selector ??= new EmptyDimensionSelector(DimensionDirection);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The type pattern fails on null or any other filter type before the direction and the
        // core are compared.
        return other is EmptyDimensionFilter emptyDimensionFilter &&
            DimensionDirection == emptyDimensionFilter.DimensionDirection &&
            emptyDimensionFilter.FilterCore.IsDataEqual(FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new EmptyDimensionFilter(filterCore, DimensionDirection);
    }

    public sealed class Serializer : CompositeSerializer<EmptyDimensionFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<DimensionDirection>(1, nameof(DimensionDirection));
        }
    }
}
