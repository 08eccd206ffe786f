/*
 * Sets width and height on the nodes picked by the modifier core's selector, each only when its
 * mode is not Inherit. Instances never change: Default and the With* methods each produce a new
 * one, and the nested Serializer stores the three members in numbered slots.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;
public sealed class SizeModifier : IModifier, ISyntaxModifier
{
    /// <summary>
    /// All three arguments must be non-null; the constructor is private, so new instances come from
    /// Default or the With* methods.
    /// </summary>
    private SizeModifier(ModifierCore modifierCore, ModableValue<double, SizeSettingMode> width, ModableValue<double, SizeSettingMode> height) {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        Width = width ?? throw new ArgumentNullException(nameof(width));
        Height = height ?? throw new ArgumentNullException(nameof(height));
    }

    /// <summary>
    /// Both sizes are twelve rectangle units but in Inherit mode, so Apply on Default returns the
    /// package untouched until a mode is changed.
    /// </summary>
    private static Lazy<SizeModifier> s_default = new Lazy<SizeModifier>(() => {
        var defaultSize = 12 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);
        return new SizeModifier(ModifierCore.Create(),
            ModableValue<double, SizeSettingMode>.Create(defaultSize, SizeSettingMode.Inherit),
            ModableValue<double, SizeSettingMode>.Create(defaultSize, SizeSettingMode.Inherit)
        );
    });

    /// <summary>
    /// Width and height are handled independently; for example, a manual width with inherited
    /// height sets only WidthProperty.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package) {
        var selector = ModifierCore.GetSelector();
        if (Width.Mode != SizeSettingMode.Inherit)
            package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width), selector, PropertyOrigin.Modifier);

        if (Height.Mode != SizeSettingMode.Inherit)
            package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.FromModableValue(Height), selector, PropertyOrigin.Modifier);

        return package;
    }

    public static SizeModifier Default {
        get => s_default.Value;
    }

    /// <summary>
    /// Offered for graphics only.
    /// </summary>
    public FilterDomain AvailableDomains {
        get => FilterDomain.Graphics;
    }

    public AbstractIcons Icon {
        get => AbstractIcons.LayoutSize;
    }

    public ModifierCore ModifierCore { get; }
    public ModableValue<double, SizeSettingMode> Height { get; }

    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <summary>
    /// Same instance is equal and other types are not; the core is compared by IsDataEqual, while
    /// width and height are compared with Equals.
    /// </summary>
    public bool IsDataEqual(IModifier other) {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not SizeModifier sizeModifier)
            return false;

        return ModifierCore.IsDataEqual(sizeModifier.ModifierCore) &&
               Width.Equals(sizeModifier.Width) &&
               Height.Equals(sizeModifier.Height);
    }

    public SizeModifier WithHeight(ModableValue<double, SizeSettingMode> height) => new SizeModifier(ModifierCore, Width, height);

    public IModifier WithModifierCore(ModifierCore modifierCore) => new SizeModifier(modifierCore, Width, Height);

    public SizeModifier WithWidth(ModableValue<double, SizeSettingMode> width) => new SizeModifier(ModifierCore, width, Height);

    /// <summary>
    /// Members are registered in slots 0 to 2 in the order core, width, height.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<SizeModifier>
    {
        protected override void Configure() {
            SkipConstructor = true;
            RegisterMember(0, nameof(ModifierCore));
            RegisterMember(1, nameof(Width));
            RegisterMember(2, nameof(Height));
        }
    }
}
