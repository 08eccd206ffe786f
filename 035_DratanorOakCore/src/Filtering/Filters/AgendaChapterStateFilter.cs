/*
 * Describes a structure filter that picks syntax nodes by agenda chapter state. The state chooses
 * both the display name and a selector, and that selector is wrapped in a DescendantsOfSelector.
 * Instances are immutable: WithState and WithFilterCore return copies. The nested Serializer
 * stores only FilterCore and State, so the cached selector is rebuilt from State when it is
 * missing.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class AgendaChapterStateFilter(FilterCore filterCore, AgendaChapterState state)
    : IFilter
{
    public static AgendaChapterStateFilter Default { get; } = new(FilterCore.Default, AgendaChapterState.Active);

    public FilterCore FilterCore { get; } = filterCore;

    public AbstractIcons Icon
    {
        get => AbstractIcons.Element;
    }

    public FilterKind Kind
    {
        get => FilterKind.Structure;
    }

    public string Name
    {
        get
        {
            // Any state other than Inactive or Active gets "Misc. chapters", which pairs with the
            // All selector that CreateSelector picks for the same case.
            return State switch
            {
                AgendaChapterState.Inactive => "Inactive chapters",
                AgendaChapterState.Active => "Active chapter",
                _ => "Misc. chapters"
            };
        }
    }

    public AgendaChapterState State { get; } = state;
    /// <summary>
    /// Built eagerly from the constructor argument. When the serializer skips the constructor this
    /// initializer does not run, which is why the field is nullable and GetSelector fills it
    /// lazily.
    /// </summary>
    DescendantsOfSelector? _selector = CreateSelector(state);

    static DescendantsOfSelector CreateSelector(AgendaChapterState state)
    {
        var selector = state switch
        {
            AgendaChapterState.Inactive => AgendaChapterStateSelector.AllInactive,
            AgendaChapterState.Active => AgendaChapterStateSelector.Active,
            _ => AgendaChapterStateSelector.All,
        };
        return new(selector);
    }

    public ISyntaxNodeSelector GetSelector() => _selector ??= CreateSelector(State);

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, a different instance is equal only when it is the
    /// same type with a data-equal FilterCore and the same State. For example, Active against
    /// Inactive with equal cores gives false.
    /// </summary>
    public bool IsDataEqual(IFilter? other) => 
        ReferenceEquals(this, other)
        || other is AgendaChapterStateFilter td 
        && FilterCore.IsDataEqual(td.FilterCore)
        && State == td.State;

    public IFilter WithFilterCore(FilterCore filterCore)
        => new AgendaChapterStateFilter(filterCore, State);

    public AgendaChapterStateFilter WithState(AgendaChapterState state)
        => new(FilterCore, state);

    public sealed class Serializer : CompositeSerializer<AgendaChapterStateFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
            RegisterMember(1, nameof(State));
        }
    }
}
