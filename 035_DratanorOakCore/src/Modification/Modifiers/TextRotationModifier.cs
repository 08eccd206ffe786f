/*
 * Sets the rotation property on the nodes picked by the modifier core's selector, but only when
 * the stored rotation is not in Inherit mode, so Default (inherited 0) changes nothing. Instances
 * never change, and the nested Serializer stores the two members in slots 0 and 1.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;
public sealed class TextRotationModifier : IModifier, ISyntaxModifier
{
    /// <summary>
    /// Public and stores both arguments as given, without null checks.
    /// </summary>
    public TextRotationModifier(
        ModifierCore modifierCore,
        ModableValue<double> textRotation) {
        ModifierCore = modifierCore;
        TextRotation = textRotation;
    }

    private static readonly Lazy<TextRotationModifier> s_default = new Lazy<TextRotationModifier>(() =>
        new TextRotationModifier(
            modifierCore: ModifierCore.Create(),
            textRotation: ModableValue<double>.Inherit(0.0)
        )
    );

    /// <summary>
    /// An inherited rotation leaves the package as passed in; any other mode writes its value, e.g.
    /// 90 becomes RotationProperty 90.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package) {
        if (TextRotation.Mode != SettingMode.Inherit) {
            package = package.SetProperty<RotationProperty, double>(TextRotation.Value, ModifierCore.GetSelector(), PropertyOrigin.Modifier);
        }
        return package;
    }

    public static TextRotationModifier Default {
        get => s_default.Value;
    }

    /// <summary>
    /// Offered for text only.
    /// </summary>
    public FilterDomain AvailableDomains {
        get => FilterDomain.Text;
    }

    public AbstractIcons Icon {
        get => AbstractIcons.TextRotation;
    }

    public ModifierCore ModifierCore { get; }
    public ModableValue<double> TextRotation { get; }
    /// <summary>
    /// Same instance is equal and other types are not; otherwise core and rotation must match by
    /// data.
    /// </summary>
    public bool IsDataEqual(IModifier other) {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not TextRotationModifier textColor)
            return false;

        return ModifierCore.IsDataEqual(textColor.ModifierCore)
               && TextRotation.IsDataEqual(textColor.TextRotation);
    }

    /// <summary>
    /// Both With* methods return a new instance and leave this one unchanged.
    /// </summary>
    public IModifier WithModifierCore(ModifierCore modifierCore) => new TextRotationModifier(modifierCore, TextRotation);

    public TextRotationModifier WithTextRotation(ModableValue<double> textRotation) => new TextRotationModifier(ModifierCore, textRotation);

    public sealed class Serializer : CompositeSerializer<TextRotationModifier>
    {
        protected override void Configure() {
            SkipConstructor = true;
            RegisterMember(0, nameof(ModifierCore));
            RegisterMember(1, nameof(TextRotation));
        }
    }
}
