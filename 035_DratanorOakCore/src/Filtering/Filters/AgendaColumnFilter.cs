/*
 * Describes a structure filter that limits a selection to one agenda column, or to all columns
 * when the key is not one of the four recognised structure columns. The column key drives both
 * Name and the selector, which is built per instance and wrapped in a DescendantsOfSelector.
 * Copies made through WithState and WithFilterCore keep the other value, and the Serializer
 * persists FilterCore and State only.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class AgendaColumnFilter(FilterCore filterCore, AgendaStructureColumnKey state) : IFilter
{
    public static AgendaColumnFilter Create(AgendaStructureColumnKey state)
        => new(FilterCore.Default, state);

    public FilterCore FilterCore { get; } = filterCore;
    public AbstractIcons Icon => AbstractIcons.Element;
    public FilterKind Kind => FilterKind.Structure;

    public string Name
    {
        get
        {
            // Keys are compared with ==, so a key not equal to Level, Responsible, Title or
            // PageNumber reads "All columns", the same fallback CreateSelector uses.
            if (State == AgendaColumnKeys.Structure.Level)
                return "Level indicator";
            if (State == AgendaColumnKeys.Structure.Responsible)
                return "Responsible";
            if (State == AgendaColumnKeys.Structure.Title)
                return "Title";
            if (State == AgendaColumnKeys.Structure.PageNumber)
                return "Page number";
            return "All columns";
        }
    }

    public AgendaStructureColumnKey State { get; } = state;

    DescendantsOfSelector? _selector = CreateSelector(state);

    /// <summary>
    /// Each recognised key maps to a column selector for that same key. Any other key gets
    /// AgendaColumnSelector.All, so an unknown key still yields a usable selector rather than an
    /// error.
    /// </summary>
    static DescendantsOfSelector CreateSelector(AgendaStructureColumnKey state)
    {
        ISyntaxNodeSelector selector;
        if (state == AgendaColumnKeys.Structure.Level)
        {
            selector = AgendaColumnSelector.Column(AgendaColumnKeys.Structure.Level);
        }
        else if (state == AgendaColumnKeys.Structure.Title)
        {
            selector = AgendaColumnSelector.Column(AgendaColumnKeys.Structure.Title);
        }
        else if (state == AgendaColumnKeys.Structure.Responsible)
        {
            selector = AgendaColumnSelector.Column(AgendaColumnKeys.Structure.Responsible);
        }
        else if (state == AgendaColumnKeys.Structure.PageNumber)
        {
            selector = AgendaColumnSelector.Column(AgendaColumnKeys.Structure.PageNumber);
        }
        else
        {
            selector = AgendaColumnSelector.All;
        }
        return new(selector);
    }

    /// <summary>
    /// Returns the cached selector, rebuilding it from State if the field is null, as happens when
    /// deserialization bypasses the constructor and its initializer.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => _selector ??= CreateSelector(State);

    public bool IsDataEqual(IFilter? other) =>
        ReferenceEquals(this, other)
        || other is AgendaColumnFilter td
        && FilterCore.IsDataEqual(td.FilterCore)
        && State == td.State;

    public IFilter WithFilterCore(FilterCore filterCore)
        => new AgendaColumnFilter(filterCore, State);

    /// <summary>
    /// Changing the column builds a new filter, so the selector and name follow the new key while
    /// FilterCore carries over.
    /// </summary>
    public AgendaColumnFilter WithState(AgendaStructureColumnKey state)
        => new(FilterCore, state);

    public sealed class Serializer : CompositeSerializer<AgendaColumnFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
            RegisterMember(1, nameof(State));
        }
    }
}
