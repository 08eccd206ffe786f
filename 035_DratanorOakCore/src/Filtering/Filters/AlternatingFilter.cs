/*
 * Describes a pattern filter whose selection is an AlternatingSelector driven by an alternation
 * mode, with Default starting from Rows. The constructor is private, so new instances come only
 * from Default, WithMode and WithFilterCore, each of which builds a fresh selector for its mode.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class AlternatingFilter : IFilter
{
    public static AlternatingFilter Default { get; } = new AlternatingFilter(FilterCore.Default, AlternationMode.Rows);

    private AlternatingFilter(FilterCore filterCore, AlternationMode mode)
    {
        FilterCore = filterCore;
        Mode = mode;
        // Created here for the given mode; GetSelector recreates it from Mode if deserialization
        // leaves the field unset.
        _selector = new(Mode);
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon
    {
        get => AbstractIcons.Element;
    }

    public FilterKind Kind
    {
        get => FilterKind.Pattern;
    }

    public AlternationMode Mode { get; }

    public string Name
    {
        // The name is the same for every mode, so two filters differing only in Mode look alike by
        // name and are told apart through IsDataEqual.
        get => "Alternating (structure)";
    }

    AlternatingSelector? _selector;

    public ISyntaxNodeSelector GetSelector() => _selector ??= new(Mode);

    public bool IsDataEqual(IFilter? other) =>
        ReferenceEquals(this, other)
        || other is AlternatingFilter td
        && FilterCore.IsDataEqual(td.FilterCore)
        && Mode == td.Mode;

    public IFilter WithFilterCore(FilterCore filterCore)
        => new AlternatingFilter(filterCore, Mode);

    public AlternatingFilter WithMode(AlternationMode mode)
        => new(FilterCore, mode);

    public sealed class Serializer : CompositeSerializer<AlternatingFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
            RegisterMember(1, nameof(Mode));
        }
    }
}
