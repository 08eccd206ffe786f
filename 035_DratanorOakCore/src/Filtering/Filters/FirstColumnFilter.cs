/*
 * Describes a structure filter for the first column, a record that holds only a FilterCore. Every
 * instance returns the same static FirstColumnSelector, and equality and copying come from the
 * record itself.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed record FirstColumnFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    /// <summary>
    /// The constructor is private, so outside code gets instances only from Default and
    /// WithFilterCore.
    /// </summary>
    public static FirstColumnFilter Default { get; } = new FirstColumnFilter(FilterCore.Default);

    private static readonly FirstColumnSelector s_selector = new();

    private FirstColumnFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; init; }
    public AbstractIcons Icon => AbstractIcons.Table;
    public FilterKind Kind => FilterKind.Structure;
    public string Name => "First column";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    /// <summary>
    /// Uses record Equals: same type and equal FilterCore, compared with FilterCore.Equals rather
    /// than IsDataEqual.
    /// </summary>
    public bool IsDataEqual(IFilter other) => Equals(other);

    /// <summary>
    /// Returns a copy that differs only in FilterCore; the shared selector is unaffected.
    /// </summary>
    public IFilter WithFilterCore(FilterCore filterCore) => this with { FilterCore = filterCore };

    public sealed class Serializer : CompositeSerializer<FirstColumnFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
