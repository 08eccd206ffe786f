/*
 * Gathers text formatting for a modifier (color, font family, size and style) and writes it into a
 * syntax package. Each setting is a ModableValue, which carries a mode alongside its value. Create
 * builds the starting container, the With methods return copies with one member replaced, and
 * Apply reads each member's mode to decide whether to set properties through the selector. The
 * nested Serializer keeps old color and key members for migration only and converts them into the
 * current pointer-based color and family-key members.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Logging;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.Modification.Modifiers.Settings
{
    public class FontSettingsContainer : IDataEquatable<FontSettingsContainer>, IEquatable<FontSettingsContainer?>
    {
        /// <summary>
        /// Shared by Create and by the migration defaults: a default style whose only change is a
        /// bold weight.
        /// </summary>
        private static readonly ImmutableFontStyle
            s_defaultFontStyle = default(ImmutableFontStyle).WithWeight(FontWeights.Bold);
        /// <summary>
        /// The color starts in LinkedColorMode.Inherit, which has no arm in Apply's switch, so a
        /// fresh container sets no foreground; the other three members are created through Inherit
        /// rather than Manual.
        /// </summary>
        public static FontSettingsContainer Create()
            => new FontSettingsContainer(
                fontColor: ModableValue<IColorPointer, LinkedColorMode>.Create(ColorPointer.FromColor(Colors.Black), LinkedColorMode.Inherit),
                fontKey: ModableValue<FontFamilyKey>.Inherit(FontFamilyKey.ResolveFromPresentation),
                fontSize: ModableValue<double>.Inherit(14.0d),
                fontStyle: ModableValue<ImmutableFontStyle>.Inherit(s_defaultFontStyle));

        private FontSettingsContainer(
            ModableValue<IColorPointer, LinkedColorMode> fontColor,
            ModableValue<FontFamilyKey> fontKey,
            ModableValue<double> fontSize,
            ModableValue<ImmutableFontStyle> fontStyle)
        {
            this.FontColor = fontColor;
            this.FontKey = fontKey;
            this.FontSize = fontSize;
            this.FontStyle = fontStyle;
        }

        public ModableValue<IColorPointer, LinkedColorMode> FontColor { get; }
        public ModableValue<FontFamilyKey> FontKey { get; }
        public ModableValue<double> FontSize { get; }
        public ModableValue<ImmutableFontStyle> FontStyle { get; }


        /// <summary>
        /// Each SetProperty result is kept in package, so the settings build on each other in the
        /// order style, color, family, size, and the final package is returned.
        /// </summary>
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector selector)
        {
            // In Manual mode one style value sets four properties: weight, style, underline and
            // strikethrough. Any other mode leaves all four untouched.
            if (this.FontStyle.Mode == SettingMode.Manual)
            {
                package = package
                    .SetProperty<FontWeightProperty, FontWeight>(this.FontStyle.Value.Weight, selector)
                    .SetProperty<FontStyleProperty, FontStyle>(this.FontStyle.Value.Style, selector)
                    .SetProperty<FontUnderlineProperty, bool>(this.FontStyle.Value.Underline, selector)
                    .SetProperty<FontStrikethroughProperty, bool>(this.FontStyle.Value.Strikethrough, selector);
            }

            // Maps the color mode to a pointer. Manual uses the stored pointer, Automatic a
            // high-contrast pointer, and the two link modes bind to fill strategies. Any other
            // mode, Inherit among them, gives null.
            var colorPointerOwnerWrapper = this.FontColor.Mode switch
            {
                LinkedColorMode.Automatic => new HighContrastColorPointer(),
                LinkedColorMode.Manual => this.FontColor.Value,
                LinkedColorMode.LinkToPrimary => new BindingColorPointer(new FillBindingStrategy()),
                LinkedColorMode.LinkToSecondary => new BindingColorPointer(new SecondaryFillBindingStrategy()),
                _ => null
            };

            // A null pointer leaves the foreground as it is. The trace tied to owner carries the
            // message for when the referenced color cannot be got.
            if (colorPointerOwnerWrapper != null)
            {
                package = package.SetProperty<ForegroundProperty, Color>(
                    new ColorPropertyValue(colorPointerOwnerWrapper, PropertyOrigin.Modifier),
                    selector,
                    new NotificationTrace(owner, "Failed to get the color referenced"));
            }

            // The font family is set only in Manual mode, with a trace built from the key's
            // invariant name.
            if (this.FontKey.Mode == SettingMode.Manual)
            {
                package = package.SetProperty<FontFamilyProperty,ImmutableFontFamily>(new FontFamilyPropertyValue(this.FontKey.Value, PropertyOrigin.Modifier),
                    selector,
                    new FontNotificationTrace(this.FontKey.Value.InvariantName));
            }

            // Example: a Manual size of 14.0 gives 14.0 and is set; a size in any other mode gives
            // null and nothing is set.
            double? fontSize = this.FontSize.Mode == SettingMode.Manual ? this.FontSize.Value : null;
            if (fontSize is not null)
            {
                package = package.SetProperty<FontSizeProperty, double>(fontSize.Value, selector);
            }

            return package;
        }

        public bool Equals(FontSettingsContainer? other)
        {
            if (object.ReferenceEquals(this, other)) return true;
            if (other is null) return false;

            return this.FontColor.IsDataEqual(other.FontColor)
                && this.FontKey.IsDataEqual(other.FontKey)
                && this.FontSize.IsDataEqual(other.FontSize)
                && this.FontStyle.IsDataEqual(other.FontStyle);
        }

        public override bool Equals(object? obj)
            => obj is FontSettingsContainer that
               && this.Equals(that);

        public override int GetHashCode() => HashCode.Combine(this.FontColor, this.FontKey, this.FontSize, this.FontStyle);

        /// <summary>
        /// A null other returns false; anything else goes through Equals and its member-by-member
        /// data comparison.
        /// </summary>
        public bool IsDataEqual(FontSettingsContainer? other)
        {
            if (other is FontSettingsContainer that)
            {
                return this.Equals(that);
            }
            return false;
        }
        /// <summary>
        /// Each With method copies the other three members into a new container, leaving this one
        /// unchanged.
        /// </summary>
        public FontSettingsContainer WithFontColor(ModableValue<IColorPointer, LinkedColorMode> fontColor)
            => new FontSettingsContainer(fontColor, this.FontKey, this.FontSize, this.FontStyle);
        public FontSettingsContainer WithFontKey(ModableValue<FontFamilyKey> fontKey)
            => new FontSettingsContainer(this.FontColor, fontKey, this.FontSize, this.FontStyle);
        public FontSettingsContainer WithFontSize(ModableValue<double> fontSize)
            => new FontSettingsContainer(this.FontColor, this.FontKey, fontSize, this.FontStyle);
        public FontSettingsContainer WithFontStyle(ModableValue<ImmutableFontStyle> fontStyle)
            => new FontSettingsContainer(this.FontColor, this.FontKey, this.FontSize, fontStyle);

        public sealed class Serializer : CompositeSerializer<FontSettingsContainer>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
                // Members 0 and 1 hold the old color and key shapes and are used only for
                // migration; members 2 to 5 are the current ones.
                this.RegisterMigration<ModableValue<Color, LinkedColorMode>>(0);
                this.RegisterMigration<ModableValue<Key>>(1);

                this.RegisterMember<ModableValue<double>>(2, nameof(FontSize));
                this.RegisterMember<ModableValue<ImmutableFontStyle>>(3, nameof(FontStyle));
                this.RegisterMember<ModableValue<FontFamilyKey>>(4, nameof(FontKey));
                this.RegisterMember<ModableValue<IColorPointer, LinkedColorMode>>(5, nameof(FontColor));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Defaults for data missing these members are an old color of Black linked to
                // primary, a Manual size of 14 and a Manual bold style, unlike the inherit modes
                // Create uses.
                message.SetMigrationDefaultValue(0, ModableValue<Color, LinkedColorMode>.Create(Colors.Black, LinkedColorMode.LinkToPrimary));
                message.SetMigrationDefaultValue(2, ModableValue<double>.Manual(14.0d));
                message.SetMigrationDefaultValue(3, ModableValue<ImmutableFontStyle>.Manual(s_defaultFontStyle));

                // When the current key is missing, the old key is required; if neither is present,
                // loading throws InvalidOperationException.
                if(!message.IsExplicitlySet(4))
                {
                    if (!message.IsExplicitlySet(1))
                    {
                        throw new InvalidOperationException("Cannot migrate when the old value is missing");
                    }

                    var otherValue = message.GetMemberValue<ModableValue<Key>>(1);
                    ModableValue<FontFamilyKey> key = FontFamilyKeyMigrator.Migrate(otherValue);
                    message.OverwriteValue(4, key);
                }

                // Runs last, after member 0 has its default, and passes old member 0 and new
                // member 5 to ColorPointerMigrator with the old and new color types.
                ColorPointerMigrator.Migrate<ModableValue<Color, LinkedColorMode>, ModableValue<IColorPointer, LinkedColorMode>>(message, 0, 5);
            }
        }
    }

}
