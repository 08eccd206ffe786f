/*
 * Describes a structure filter for the first row as a record carrying only its FilterCore, with
 * one static FirstRowSelector shared by all instances. Record equality backs IsDataEqual, and a
 * with-expression backs WithFilterCore.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed record FirstRowFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    public static FirstRowFilter Default { get; } = new FirstRowFilter(FilterCore.Default);

    /// <summary>
    /// Created once; GetSelector hands out this same object for each filter.
    /// </summary>
    private static readonly FirstRowSelector s_selector = new();

    private FirstRowFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; init; }
    public AbstractIcons Icon => AbstractIcons.Table;
    public FilterKind Kind => FilterKind.Structure;
    public string Name => "First row";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    /// <summary>
    /// Other IFilter types, including FirstColumnFilter, compare unequal because record equality
    /// checks the exact type.
    /// </summary>
    public bool IsDataEqual(IFilter other) => Equals(other);

    public IFilter WithFilterCore(FilterCore filterCore) => this with { FilterCore = filterCore };

    public sealed class Serializer : CompositeSerializer<FirstRowFilter>
    {
        protected override void Configure()
        {
            // Only FilterCore is registered, since the record holds no other state.
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
