/*
 * Sets a fixed Thickness as the margin of elements that are children of whatever the ModifierCore
 * selector picks, in the graphics and cells filter domains. Instances are immutable. WithPadding
 * and WithModifierCore return copies, and Default is one shared instance with a padding of 4,
 * built on first use. The nested Serializer stores the core at index 0 and the padding at index 1.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class PaddingModifier : IModifier, ISyntaxModifier
{
    private PaddingModifier(
        ModifierCore modifierCore,
        Thickness padding)
    {
        ModifierCore = modifierCore;
        Padding = padding;
    }

    private static readonly Lazy<PaddingModifier> s_default = new(() => new PaddingModifier(ModifierCore.Create(), new Thickness(4)));
    public static PaddingModifier Default => s_default.Value;

    public FilterDomain AvailableDomains => FilterDomain.Graphics | FilterDomain.Cells;
    public AbstractIcons Icon => AbstractIcons.TextAlign;

    public ModifierCore ModifierCore { get; }
    public Thickness Padding { get; }

    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // The padding goes onto the children as MarginProperty, not onto the selected elements, so
        // the core selector is wrapped in ChildOfSelector.
        var selector = new ChildOfSelector(ModifierCore.GetSelector());
        return package.SetProperty<MarginProperty, Thickness>(Padding, selector);
    }

    /// <summary>
    /// Two modifiers are equal when their cores match by IsDataEqual and their paddings match by
    /// ==.
    /// </summary>
    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not PaddingModifier paddingModifier) return false;

        return ModifierCore.IsDataEqual(paddingModifier.ModifierCore) &&
               Padding == paddingModifier.Padding;
    }

    public IModifier WithModifierCore(ModifierCore modifierCore) =>
        new PaddingModifier(modifierCore, Padding);


    public PaddingModifier WithPadding(Thickness padding) =>
        new(ModifierCore, padding);

    public sealed class Serializer : CompositeSerializer<PaddingModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            RegisterMember<Thickness>(1, nameof(Padding));
        }
    }
}
