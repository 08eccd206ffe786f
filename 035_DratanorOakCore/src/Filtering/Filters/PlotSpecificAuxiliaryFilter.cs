/*
 * Defines a domain filter that highlights the nodes below one auxiliary, chosen by Key. The
 * constructor builds the selector eagerly, and GetSelector builds it again lazily, because the
 * serializer skips the constructor and restores only FilterCore and Key. WithKey and
 * WithFilterCore produce new instances instead of changing this one.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class PlotSpecificAuxiliaryFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    private PlotSpecificAuxiliaryFilter(FilterCore filterCore, ModifierAuxiliaryKey key)
    {
        FilterCore = filterCore;
        Key = key;
        // Wrapping the auxiliary match in DescendantsOfSelector makes the filter target the
        // descendants of the node matched for Key.
        _selector = new DescendantsOfSelector(new AuxiliarySelector(Key));
    }

    public FilterCore FilterCore { get; }
    private DescendantsOfSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.Highlight;
    public ModifierAuxiliaryKey Key { get; }

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Annotation";

    public ISyntaxNodeSelector GetSelector()
    {
        return _selector ??= new DescendantsOfSelector(new AuxiliarySelector(Key));
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not PlotSpecificAuxiliaryFilter that) return false;
        // Only the core's data and the key decide equality; the derived selector is not compared.
        return FilterCore.IsDataEqual(that.FilterCore) && Key == that.Key;
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new PlotSpecificAuxiliaryFilter(filterCore, Key);
    
    public PlotSpecificAuxiliaryFilter WithKey(ModifierAuxiliaryKey key) => new(FilterCore, key);

    #region Factories

    /// <summary>
    /// Default starts from ModifierAuxiliaryKey.Empty, so a usable filter comes from calling
    /// WithKey on it.
    /// </summary>
    public static PlotSpecificAuxiliaryFilter Default { get; } = new(FilterCore.Default, ModifierAuxiliaryKey.Empty);

    #endregion
    #region Serialization

    public sealed class Serializer : CompositeSerializer<PlotSpecificAuxiliaryFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
            RegisterMember<ModifierAuxiliaryKey>(1, "Key");
        }
    }

    #endregion
}
