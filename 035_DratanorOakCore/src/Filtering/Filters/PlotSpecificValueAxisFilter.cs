/*
 * Describes a domain filter that highlights one value axis, chosen by Key, together with the
 * content under that axis's label. The selector is derived from Key alone. The constructor builds
 * it, and GetSelector rebuilds it on demand for instances the serializer restores without running
 * the constructor. The type is immutable: WithKey and WithFilterCore return copies.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class PlotSpecificValueAxisFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    private PlotSpecificValueAxisFilter(FilterCore filterCore, ValueAxisKey key)
    {
        FilterCore = filterCore;
        Key = key;
        _selector = CreateSelector(key);
    }

    public FilterCore FilterCore { get; }
    private SyntaxStructure.Selectors.AnySelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.Highlight;
    public ValueAxisKey Key { get; }

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Value axis";

    /// <summary>
    /// Combines two alternatives in an AnySelector: the value-axis node for the key, and the
    /// descendants of that key's axis label. As a result, both the axis and its label content
    /// match.
    /// </summary>
    private static SyntaxStructure.Selectors.AnySelector CreateSelector(ValueAxisKey key)
    {
        return SyntaxStructure.Selectors.AnySelector.Create(
            [new ValueAxisSelector(key), new DescendantsOfSelector(new ValueAxisLabelSelector(key)),]);
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return _selector ??= CreateSelector(Key);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not PlotSpecificValueAxisFilter that) return false;
        // Equality compares the core's data and the key. The selector is derived from the key and
        // is not compared.
        return FilterCore.IsDataEqual(that.FilterCore) && Key == that.Key;
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new PlotSpecificValueAxisFilter(filterCore, Key);
    
    public PlotSpecificValueAxisFilter WithKey(ValueAxisKey key) => new(FilterCore, key);

    #region Factories

    public static PlotSpecificValueAxisFilter Default { get; } = new(FilterCore.Default, ValueAxisKey.Empty);

    #endregion
    #region Serialization

    public sealed class Serializer : CompositeSerializer<PlotSpecificValueAxisFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
            RegisterMember<ValueAxisKey>(1, "Key");
        }
    }

    #endregion
}
