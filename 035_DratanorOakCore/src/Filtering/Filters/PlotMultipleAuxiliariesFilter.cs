/*
 * Holds a domain filter that highlights the nodes under any of a list of auxiliary keys. The
 * constructor turns Keys into an AnySelector with one descendants-of-auxiliary alternative per
 * key. WithKeys and WithFilterCore return new instances. GetSelector rebuilds the selector when an
 * instance has none, such as one restored by the serializer, which stores only FilterCore and
 * Keys.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class PlotMultipleAuxiliariesFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    private PlotMultipleAuxiliariesFilter(FilterCore filterCore, ImmutableArray<ModifierAuxiliaryKey> keys)
    {
        FilterCore = filterCore;
        Keys = keys;
        _selector = CreateSelector(keys);
    }

    public FilterCore FilterCore { get; }
    private SyntaxStructure.Selectors.AnySelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.Highlight;
    public ImmutableArray<ModifierAuxiliaryKey> Keys { get; }

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Multiple Highlights";

    /// <summary>
    /// Maps each key to a DescendantsOfSelector around an AuxiliarySelector, so a node matches when
    /// it lies below any listed auxiliary. For keys [a, b] the result is
    /// Any(DescendantsOf(Auxiliary(a)), DescendantsOf(Auxiliary(b))).
    /// </summary>
    private static SyntaxStructure.Selectors.AnySelector CreateSelector(ImmutableArray<ModifierAuxiliaryKey> keys)
    {
        return SyntaxStructure.Selectors.AnySelector.Create(
            keys.Select(x => new SyntaxStructure.Selectors.DescendantsOfSelector(new SyntaxStructure.Selectors.AuxiliarySelector(x))));
    }

    public ISyntaxNodeSelector GetSelector()
    {
        // The private setter lets ??= cache a selector built from Keys on an instance whose
        // constructor did not run.
        return _selector ??= CreateSelector(Keys);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not PlotMultipleAuxiliariesFilter that) return false;
        // SequenceEqual makes key order count, so filters with keys [a, b] and [b, a] are not
        // data-equal.
        return FilterCore.IsDataEqual(that.FilterCore) && Keys.SequenceEqual(that.Keys);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new PlotMultipleAuxiliariesFilter(filterCore, Keys);
    
    public PlotMultipleAuxiliariesFilter WithKeys(ImmutableArray<ModifierAuxiliaryKey> keys) => new(FilterCore, keys);

    #region Factories

    public static PlotMultipleAuxiliariesFilter Default { get; } = new(FilterCore.Default, ImmutableArray<ModifierAuxiliaryKey>.Empty);

    #endregion
    #region Serialization

    public sealed class Serializer : CompositeSerializer<PlotMultipleAuxiliariesFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
            RegisterMember<ImmutableArray<ModifierAuxiliaryKey>>(1, "Keys");
        }
    }

    #endregion
}
