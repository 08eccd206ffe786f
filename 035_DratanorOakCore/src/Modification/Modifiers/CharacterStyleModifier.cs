/*
 * Holds character formatting for text nodes as an immutable modifier: font weight, style,
 * underline and strikethrough, foreground color, font family and font size, each wrapped in a
 * ModableValue whose Mode decides whether Apply writes anything for it. Apply narrows every write
 * to the nodes picked by ModifierCore's selector and tags it with the Modifier origin. The With*
 * methods produce modified copies, and the nested Serializer restores instances while converting
 * older Color and Key data into the current pointer and font-key fields.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using global::Grunt.Chromatics;
using System;
using Dratanor.Dynamic.Settings;

public sealed class CharacterStyleModifier : IModifier, ISyntaxModifier
{
    public sealed class Serializer : CompositeSerializer<CharacterStyleModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<ModifierCore>(0, "ModifierCore");
            // Indices 1 and 2 are registered only as migrations, not members; they carry the older
            // Color and Key forms that Migrate turns into indices 6 and 5.
            RegisterMigration<ModableValue<Color>>(1);
            RegisterMigration<ModableValue<Key>>(2);
            RegisterMember<ModableValue<double>>(3, "FontSize");
            RegisterMember<ModableValue<ImmutableFontStyle>>(4, "Style");

            RegisterMember<ModableValue<FontFamilyKey>>(5, "FontKey");
            RegisterMember<ModableValue<IColorPointer>>(6, "Color");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // The old Key at index 2 is converted only when no font key was stored at index 5;
            // data holding neither throws, so a migrated instance never lacks a font key.
            if (!message.IsExplicitlySet(5))
            {
                if (!message.IsExplicitlySet(2))
                    throw new InvalidOperationException("Cannot migrate when the old value is missing");

                var newValue = FontFamilyKeyMigrator.Migrate(message.GetMemberValue<ModableValue<Key>>(2));

                message.OverwriteValue(5, newValue);
            }

            // Same scheme for color: an explicit pointer at index 6 wins, otherwise the old Color
            // at index 1 is converted, and data holding neither throws.
            if (!message.IsExplicitlySet(6))
            {
                if (!message.IsExplicitlySet(1))
                    throw new InvalidOperationException("Cannot migrate when field 1 is not set");

                var newValue = ColorPointerMigrator.Migrate(message.GetMemberValue<ModableValue<Color>>(1));

                message.OverwriteValue(6, newValue);
            }
        }
    }

    public static CharacterStyleModifier Default => s_default.Value;
    /// <summary>
    /// Built once on first use: a fresh core, black color, the presentation-resolved font family,
    /// size 12 and a default style, each wrapped with Inherit.
    /// </summary>
    private static readonly Lazy<CharacterStyleModifier> s_default = new(() => new CharacterStyleModifier(
        ModifierCore.Create(),
        ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Black)),
        ModableValue<FontFamilyKey>.Inherit(FontFamilyKey.ResolveFromPresentation),
        ModableValue<double>.Inherit(12),
        ModableValue<ImmutableFontStyle>.Inherit()));

    /// <summary>
    /// Private, so instances come only from Default, the With* methods or the serializer; every
    /// argument is rejected when null.
    /// </summary>
    private CharacterStyleModifier(ModifierCore modifierCore, ModableValue<IColorPointer> color, ModableValue<FontFamilyKey> fontKey, ModableValue<double> fontSize, ModableValue<ImmutableFontStyle> style)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        Color = color ?? throw new ArgumentNullException(nameof(color));
        FontKey = fontKey ?? throw new ArgumentNullException(nameof(fontKey));
        FontSize = fontSize ?? throw new ArgumentNullException(nameof(fontSize));
        Style = style ?? throw new ArgumentNullException(nameof(style));
    }

    public FilterDomain AvailableDomains => FilterDomain.Text;
    public ModableValue<IColorPointer> Color { get; }
    public ModableValue<FontFamilyKey> FontKey { get; }
    public ModableValue<double> FontSize { get; }
    public AbstractIcons Icon => AbstractIcons.Color;
    public ModifierCore ModifierCore { get; }
    public ModableValue<ImmutableFontStyle> Style { get; }

    /// <summary>
    /// SetProperty hands back a package, so each result is reassigned to package and the next write
    /// builds on it; dropping an assignment would lose that property.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        var owner = new ModifierContextOwner(ModifierCore.Key);
        var selector = ModifierCore.GetSelector();

        // In Manual mode all four style parts are written together, so a manual style also
        // overrides the parts it leaves at their defaults.
        if (Style.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<FontWeightProperty, FontWeight>(Style.Value.Weight, selector, PropertyOrigin.Modifier);
            package = package.SetProperty<FontStyleProperty, FontStyle>(Style.Value.Style, selector, PropertyOrigin.Modifier);
            package = package.SetProperty<FontUnderlineProperty, bool>(Style.Value.Underline, selector, PropertyOrigin.Modifier);
            package = package.SetProperty<FontStrikethroughProperty, bool>(Style.Value.Strikethrough, selector, PropertyOrigin.Modifier);
        }

        if (Color.Mode == SettingMode.Automatic || Color.Mode == SettingMode.Manual)
        {
            // Automatic mode ignores the stored value and uses a default HighContrastColorPointer,
            // while Manual uses Color.Value; any other mode writes no foreground at all.
            IColorPointer colorPointer = Color.Mode == SettingMode.Automatic ? default(HighContrastColorPointer) : Color.Value;

            package = package.SetProperty<ForegroundProperty, Color>(new ColorPropertyValue(colorPointer, PropertyOrigin.Modifier), selector,
                new NotificationTrace(owner, "Failed to get the color referenced"));
        }

        // The trace passes the family's invariant name and this modifier's key, so a font that
        // fails to resolve can be reported against this modifier.
        if (FontKey.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<FontFamilyProperty, ImmutableFontFamily>(new FontFamilyPropertyValue(FontKey.Value, PropertyOrigin.Modifier), selector, new FontNotificationTrace(FontKey.Value.InvariantName, ModifierCore.Key));
        }

        // Turns the mode check into a nullable value: a Manual size of 14 gives 14 and is written,
        // while any other mode gives null and leaves the size untouched.
        double? newFontSize = FontSize.Mode == SettingMode.Manual ? FontSize.Value : null;

        if (newFontSize != null)
        {
            package = package.SetProperty<FontSizeProperty, double>(newFontSize.Value, selector, PropertyOrigin.Modifier);
        }

        return package;
    }

    /// <summary>
    /// Compares field by field through IsDataEqual, unlike the With* methods, which compare through
    /// Equals.
    /// </summary>
    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not CharacterStyleModifier info)
            return false;

        return ModifierCore.IsDataEqual(info.ModifierCore) &&
               Color.IsDataEqual(info.Color) &&
               FontKey.IsDataEqual(info.FontKey) &&
               FontSize.IsDataEqual(info.FontSize) &&
               Style.IsDataEqual(info.Style);
    }

    /// <summary>
    /// Returns the same instance when the value is equal, so callers can detect a no-op change by
    /// reference.
    /// </summary>
    public CharacterStyleModifier WithColor(ModableValue<IColorPointer> color)
    {
        if (Color.Equals(color))
            return this;

        return new(ModifierCore, color, FontKey, FontSize, Style);
    }

    public CharacterStyleModifier WithFontKey(ModableValue<FontFamilyKey> fontKey)
    {
        if (FontKey.Equals(fontKey))
            return this;

        return new(ModifierCore, Color, fontKey, FontSize, Style);
    }

    public CharacterStyleModifier WithFontSize(ModableValue<double> fontSize)
    {
        if (FontSize.Equals(fontSize))
            return this;

        return new(ModifierCore, Color, FontKey, fontSize, Style);
    }

    /// <summary>
    /// Unlike the other With* methods, this one always allocates a new instance without an equality
    /// check.
    /// </summary>
    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        return new CharacterStyleModifier(modifierCore, Color, FontKey, FontSize, Style);
    }

    public CharacterStyleModifier WithStyle(ModableValue<ImmutableFontStyle> style)
    {
        if (Style.Equals(style))
            return this;

        return new(ModifierCore, Color, FontKey, FontSize, style);
    }
}
