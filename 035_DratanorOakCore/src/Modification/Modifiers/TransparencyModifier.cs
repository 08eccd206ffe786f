/*
 * Sets a transparency value on the fill property of the syntax nodes chosen by a modifier core,
 * using immutable instances that are copied through the With methods. Apply asks the core for a
 * selector, wraps the stored transparency in a value marked as coming from a modifier, and returns
 * whatever package SetProperty produces. A shared default with a fresh core and a transparency of
 * 0.5 is built lazily on first use. The nested serializer writes the core and the transparency.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;

using System;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class TransparencyModifier : IModifier, ISyntaxModifier
{
    private static readonly Lazy<TransparencyModifier> s_default = new(
        () => new TransparencyModifier(ModifierCore.Create(), 0.5));

    public static TransparencyModifier Default => s_default.Value;


    private TransparencyModifier(ModifierCore modifierCore, double transparency)
    {
        ModifierCore = modifierCore;
        Transparency = transparency;
    }

    public FilterDomain AvailableDomains => FilterDomain.Cells | FilterDomain.Graphics | FilterDomain.Canvas;
    public Dratanor.Library.Meta.AbstractIcons Icon => Dratanor.Library.Meta.AbstractIcons.Transparency;

    public ModifierCore ModifierCore { get; }

    public double Transparency { get; }


    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        ISyntaxNodeSelector selector = ModifierCore.GetSelector();
        TransparencyValue value = new TransparencyValue(Transparency, PropertyOrigin.Modifier);
        return package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(value, selector);
    }

    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not TransparencyModifier otherModifier) return false;

        // Transparency is compared with ==, so the values must match exactly: modifiers holding
        // 0.3 and 0.30000000000000004 are not data-equal.
        return ModifierCore.IsDataEqual(otherModifier.ModifierCore) &&
               Transparency == otherModifier.Transparency;
    }

    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        return new TransparencyModifier(modifierCore, Transparency);
    }
    public TransparencyModifier WithTransparency(double transparency)
    {
        // NaN is rejected because Math.Clamp would return it unchanged; any other value is
        // clamped, so 1.7 becomes 1 and -0.2 becomes 0.
        if (double.IsNaN(transparency)) throw new ArgumentOutOfRangeException(nameof(transparency), transparency, "Transparency must be a number in [0, 1]");
        return new TransparencyModifier(ModifierCore, Math.Clamp(transparency, 0, 1));
    }

    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<TransparencyModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            RegisterMember<double>(1, nameof(Transparency));
        }
    }
}
