using System.Windows;
using System.Windows.Media;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Foundation.Automation;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using SettingMode = Dratanor.Dynamic.Settings.SettingMode;

namespace Dratanor.Oak.Core.Chart
{
    /// <summary>
    /// Contains settings related to font.
    /// </summary>
    public class FontSettingsContainer : IDataEquatable<FontSettingsContainer>
    {
        /// <summary>
        /// Represents the default font style.
        /// </summary>
        private static readonly ImmutableFontStyle s_defaultFontStyle;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontSettingsContainer"/> class.
        /// </summary>
        /// <param name="fontColor">The font color.</param>
        /// <param name="fontKey">The font key.</param>
        /// <param name="fontSize">The font size.</param>
        /// <param name="fontStyle">The font style.</param>
        private FontSettingsContainer(
            ModableValue<Color, LinkedColorMode> fontColor,
            ModableValue<Key> fontKey,
            ModableValue<double> fontSize,
            ModableValue<ImmutableFontStyle> fontStyle)
        {
            this.FontColor = fontColor;
            this.FontKey = fontKey;
            this.FontSize = fontSize;
            this.FontStyle = fontStyle;
        }

        /// <summary>
        /// Gets the font color.
        /// </summary>
        public ModableValue<Color, LinkedColorMode> FontColor { get; }

        /// <summary>
        /// Gets the font name.
        /// </summary>
        public ModableValue<Key> FontKey { get; }

        /// <summary>
        /// Gets the font size.
        /// </summary>
        public ModableValue<double> FontSize { get; }

        /// <summary>
        /// Gets the font style.
        /// </summary>
        public ModableValue<ImmutableFontStyle> FontStyle { get; }

        /// <summary>
        /// Applies this container to the specified package.
        /// </summary>
        /// <param name="package">The package to modify.</param>
        /// <param name="owner">The owner of this container.</param>
        /// <param name="selector">The selector to use</param>
        /// <returns>The modified package.</returns>
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector selector)
        {
            // Style values are written only in Override mode; in any other mode these properties
            // are left untouched in the package.
            if (this.FontStyle.Mode == SettingMode.Override)
            {
                package = package.SetProperty<FontWeightProperty, FontWeight>(this.FontStyle.Value.Weight, selector);
                package = package.SetProperty<FontStyleProperty, System.Windows.FontStyle>(this.FontStyle.Value.Style, selector);
                package = package.SetProperty<FontUnderlineProperty, bool>(this.FontStyle.Value.Underline, selector);
                package = package.SetProperty<FontStrikethroughProperty, bool>(this.FontStyle.Value.Strikethrough, selector);
            }

            // A color mode not listed here, such as Inherit, sets no foreground, so the value
            // comes from elsewhere.
            switch (this.FontColor.Mode)
            {
                case LinkedColorMode.HighContrast:
                    package = package.SetProperty<ForegroundProperty, Color>(new HighContrastColorValue(), selector);
                    break;
                case LinkedColorMode.Override:
                    package = package.SetProperty<ForegroundProperty, Color>(new StaticColorValue(this.FontColor.Value), selector);
                    break;
                // The foreground is bound to the fill property and not copied, so it follows later
                // fill changes.
                case LinkedColorMode.LinkedToFill:
                    package = package.SetProperty<ForegroundProperty, Color>(new PropertyValueBinding<Color, FillProperty>(), selector);
                    break;
                case LinkedColorMode.LinkedToAuxiliaryFill:
                    package = package.SetProperty<ForegroundProperty, Color>(new PropertyValueBinding<Color, SecondaryFillProperty>(), selector);
                    break;
            }

            // A font reference that cannot be resolved is reported through the trace against the
            // owner.
            if (this.FontKey.Mode == SettingMode.Override)
            {
                package = package.SetProperty<FontFamilyProperty, FontFamily>(new FontFamilyPropertyValue(this.FontKey.Value), selector, new NotificationTrace(owner, "Failed to get the font referenced"));
            }

            // A size that is not overridden becomes null and is not applied.
            double? fontSize = this.FontSize.Mode == SettingMode.Override ? (double?)this.FontSize.Value : null;
            if (fontSize != null)
            {
                package = package.SetProperty<FontSizeProperty, double>(fontSize.Value, selector);
            }

            return package;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="FontSettingsContainer"/> class.
        /// </summary>
        /// <returns>The created container.</returns>
        public static FontSettingsContainer Create()
        {
            // New containers inherit every setting; the stored values (black, default font, 14.0,
            // bold) apply only once a mode is switched to override.
            return new FontSettingsContainer(
                ModableValue<Color, LinkedColorMode>.Create(Colors.Black, LinkedColorMode.Inherit),
                ModableValue<Key>.Inherit(FontRepository.DefaultKey),
                ModableValue<double>.Inherit(14.0),
                ModableValue<ImmutableFontStyle>.Inherit(s_defaultFontStyle));
        }

        /// <summary>
        /// Determines whether this set is data-equal to the second set.
        /// </summary>
        /// <param name="other">The second set to compare to.</param>
        /// <returns>A flag indicating whether they are equal in terms of which values are held.</returns>
        public bool IsDataEqual(FontSettingsContainer other)
        {
            // This is a reference check and returns true for the same instance.
            if (this == other)
            {
                return true; // fast-path 
            }

            if (other == null)
            {
                return false;
            }

            // Members are compared by value equality, so two containers whose members are separate
            // but equal instances are reported as equal.
            return
                Equals(this.FontColor, other.FontColor) &&
                Equals(this.FontKey, other.FontKey) &&
                Equals(this.FontSize, other.FontSize) &&
                Equals(this.FontStyle, other.FontStyle);
        }

        /// <summary>
        /// Creates a new container for this container with the new <see cref="FontColor"/> values.
        /// </summary>
        /// <param name="fontColor">The new <see cref="FontColor"/> value.</param>
        /// <returns>The new container.</returns>
        public FontSettingsContainer WithFontColor(ModableValue<Color, LinkedColorMode> fontColor)
        {
            return new FontSettingsContainer(fontColor, this.FontKey, this.FontSize, this.FontStyle);
        }

        /// <summary>
        /// Creates a new container for this container with the new <see cref="FontKey"/> values.
        /// </summary>
        /// <param name="fontKey">The new <see cref="FontKey"/> value.</param>
        /// <returns>The new container.</returns>
        public FontSettingsContainer WithFontKey(ModableValue<Key> fontKey)
        {
            return new FontSettingsContainer(this.FontColor, fontKey, this.FontSize, this.FontStyle);
        }

        /// <summary>
        /// Creates a new container for this container with the new <see cref="FontSize"/> values.
        /// </summary>
        /// <param name="fontSize">The new <see cref="FontSize"/> value.</param>
        /// <returns>The new container.</returns>
        public FontSettingsContainer WithFontSize(ModableValue<double> fontSize)
        {
            return new FontSettingsContainer(this.FontColor, this.FontKey, fontSize, this.FontStyle);
        }

        /// <summary>
        /// Creates a new container for this container with the new <see cref="FontStyle"/> values.
        /// </summary>
        /// <param name="fontStyle">The new <see cref="FontStyle"/> value.</param>
        /// <returns>The new container.</returns>
        public FontSettingsContainer WithFontStyle(ModableValue<ImmutableFontStyle> fontStyle)
        {
            return new FontSettingsContainer(this.FontColor, this.FontKey, this.FontSize, fontStyle);
        }

        /// <summary>
        /// Initializes the type.
        /// </summary>
        static FontSettingsContainer()
        {
            // The default style is bold; both Create and Migrate depend on it being set here.
            s_defaultFontStyle = new ImmutableFontStyle().WithWeight(FontWeights.Bold);
        }

        /// <summary>
        /// Serializer class for the <see cref="FontSettingsContainer"/> class.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<FontSettingsContainer>
        {
            /// <inheritdoc />
            protected override void Configure()
            {
                // Members are registered by index, and the migration defaults below are keyed by
                // those same indices, so they must stay in step.
                this.SkipConstructor = true;
                this.RegisterMember<ModableValue<Color, LinkedColorMode>>(0, "FontColor");
                this.RegisterMember<ModableValue<Key>>(1, "FontKey");
                this.RegisterMember<ModableValue<double>>(2, "FontSize");
                this.RegisterMember<ModableValue<ImmutableFontStyle>>(3, "FontStyle");
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Data that lacks these members gets manual defaults, and its color is linked to
                // the fill, whereas Create gives inherited defaults.
                message.SetMigrationDefaultValue(0, ModableValue<Color, LinkedColorMode>.Create(Colors.Black, LinkedColorMode.LinkedToFill));
                message.SetMigrationDefaultValue(1, ModableValue<Key>.Manual(FontRepository.DefaultKey));
                message.SetMigrationDefaultValue(2, ModableValue<double>.Manual(14.0));
                message.SetMigrationDefaultValue(3, ModableValue<ImmutableFontStyle>.Manual(s_defaultFontStyle));
            }
        }
    }
}
