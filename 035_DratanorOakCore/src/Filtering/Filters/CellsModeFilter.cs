/*
 * Describes a domain filter labelled "Cells (and children)" with a table icon. It holds no data
 * but FilterCore, and the private constructor leaves Default and WithFilterCore as the only ways
 * to obtain an instance.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class CellsModeFilter : IFilter
{
    public static CellsModeFilter Default { get; } = new(FilterCore.Default);

    private CellsModeFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon
    {
        get => AbstractIcons.Table;
    }

    public FilterKind Kind
    {
        get => FilterKind.Domain;
    }

    public string Name
        => "Cells (and children)";

    /// <summary>
    /// Equality reduces to type and FilterCore, since the filter has no other state to compare.
    /// </summary>
    public bool IsDataEqual(IFilter? other)
        => ReferenceEquals(this, other) 
        || other is CellsModeFilter td
        && FilterCore.IsDataEqual(td.FilterCore);

    public IFilter WithFilterCore(FilterCore filterCore)
        => new CellsModeFilter(filterCore);

    /// <summary>
    /// Only FilterCore is persisted, at key 0, and the constructor is bypassed on load.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<CellsModeFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
        }
    }
}
