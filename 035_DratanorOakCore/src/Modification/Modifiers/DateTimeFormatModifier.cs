using System;
using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Represents a data modifier that formats datetime values using a specified pattern and
    ///     localization information.
    /// </summary>
    public sealed class DateTimeFormatModifier : IModifier, IModifiableObject, ISyntaxModifier
    {
        #region Static & Constants

        /// <summary>
        ///     Provides the singleton instance of the default modifier, representing unmodified data passthrough.
        /// </summary>
        public static DateTimeFormatModifier Default => s_default.Value;

        #endregion
        #region Constructors

        /// <summary>
        /// Private so instances come only from Default, the With methods or the serializer; no
        /// argument is checked for null.
        /// </summary>
        private DateTimeFormatModifier(
            ModifierCore modifierCore,
            ModableValue<string> pattern,
            bool convertNumbers,
            ModableValue<LocalizationInfo> localization)
        {
            ModifierCore = modifierCore;
            Pattern = pattern;
            ConvertNumbers = convertNumbers;
            Localization = localization;
        }

        #endregion
        #region Interface Implementations

        /// <inheritdoc />
        public FilterDomain AvailableDomains => FilterDomain.Text;

        /// <summary>
        ///     Gets a value indicating whether numeric values are also formatted as dates.
        /// </summary>
        public bool ConvertNumbers { get; }

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.Calendar;

        /// <summary>
        ///     Gets the localization settings used for formatting.
        /// </summary>
        public ModableValue<LocalizationInfo> Localization { get; }

        /// <inheritdoc />
        public ModifierCore ModifierCore { get; }

        /// <summary>
        ///     Gets the date-time pattern.
        /// </summary>
        public ModableValue<string> Pattern { get; }

        #endregion
        #region Interface Methods

        /// <inheritdoc />
        public ISyntaxPackage Apply(ISyntaxPackage package)
        {
            var selector = ModifierCore.GetSelector();

            // An Inherit pattern, or a null Manual value, sets no date format, and then the number
            // conversion below is skipped as well.
            if (Pattern.Mode == SettingMode.Manual && Pattern.Value != null)
            {
                var format = new DateTimeInvariantFormat(Pattern.Value);

                package = package.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(
                    format,
                    selector,
                    PropertyOrigin.Modifier);

                // Numbers are forced to the same date pattern only when a manual pattern was
                // applied above.
                if (ConvertNumbers)
                {
                    package = package.SetProperty<NumberFormatProperty, INumberFormat>(
                        new ForceDateNumberFormat(format),
                        selector,
                        PropertyOrigin.Modifier);
                }
            }

            // The localization is applied on its own, independent of the pattern.
            if (Localization.Mode == SettingMode.Manual && Localization.Value != null)
            {
                package = package.SetProperty<LocalizationInfoProperty, LocalizationInfo>(
                    Localization.Value,
                    selector,
                    PropertyOrigin.Modifier);
            }

            return package;
        }

        /// <inheritdoc />
        public bool IsDataEqual(IModifier other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is not DateTimeFormatModifier modifier)
            {
                return false;
            }

            // Pattern and Localization compare with Equals rather than IsDataEqual, and
            // ConvertNumbers is part of equality.
            return ModifierCore.IsDataEqual(modifier.ModifierCore)
                && Pattern.Equals(modifier.Pattern)
                && ConvertNumbers == modifier.ConvertNumbers
                && Localization.Equals(modifier.Localization);
        }

        /// <summary>
        ///     Creates a new instance with the specified flag indicating whether numeric values
        ///     should be converted.
        /// </summary>
        /// <param name="convertNumbers">
        ///     Indicates whether numbers should be converted.
        /// </param>
        /// <returns>
        ///     A new instance with the updated conversion setting.
        /// </returns>
        public DateTimeFormatModifier WithConvertNumbers(bool convertNumbers) =>
            new(ModifierCore, Pattern, convertNumbers, Localization);

        /// <summary>
        ///     Creates a new instance with the specified localization information.
        /// </summary>
        /// <param name="localization">
        ///     A <see cref="ModableValue{T}"/> containing the localization settings.
        /// </param>
        /// <returns>
        ///     A new instance with the updated localization settings.
        /// </returns>
        public DateTimeFormatModifier WithLocalization(ModableValue<LocalizationInfo> localization) =>
            new(ModifierCore, Pattern, ConvertNumbers, localization);

        /// <inheritdoc />
        public IModifier WithModifierCore(ModifierCore modifierCore) =>
            new DateTimeFormatModifier(modifierCore, Pattern, ConvertNumbers, Localization);

        /// <summary>
        ///     Creates a new instance with the specified date-time pattern.
        /// </summary>
        /// <param name="pattern">
        ///     A <see cref="ModableValue{T}"/> containing the date-time pattern.
        /// </param>
        /// <returns>
        ///     A new instance with the updated date-time pattern.
        /// </returns>
        public DateTimeFormatModifier WithPattern(ModableValue<string> pattern) =>
            new(ModifierCore, pattern, ConvertNumbers, Localization);

        #endregion
        #region Private Class Data Members

        /// <summary>
        /// The current culture is captured once, on first use, and reused after that even if the
        /// culture changes later.
        /// </summary>
        private static Lazy<DateTimeFormatModifier> s_default = new(() =>
        {
            var culture = CultureInfo.CurrentCulture;
            var localization = LocalizationInfo.FromCulture(culture);

            // The pattern and localization are both Inherit, so Apply sets no properties until the
            // user chooses Manual values.
            return new DateTimeFormatModifier(
                ModifierCore.Create(),
                ModableValue<string>.Inherit("m/d/yyyy"),
                false,
                ModableValue<LocalizationInfo>.Inherit(localization));
        });

        #endregion
        #region Serializers/Deserializers

        public sealed class Serializer : CompositeSerializer<DateTimeFormatModifier>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<ModifierCore>(0u, "ModifierCore");

                // Ids 1 and 3 are old string members kept only so that older data can be read and
                // migrated into ids 4 and 5.
                RegisterMigration<string>(1u);
                RegisterMember<bool>(2u, "ConvertNumbers");

                RegisterMigration<string>(3u);

                RegisterMember<ModableValue<string>>(4u, "Pattern");
                RegisterMember<ModableValue<LocalizationInfo>>(5u, "Localization");
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Data without member 3 gets the current culture name, so only member 1 can be
                // missing when a migration is needed.
                message.SetMigrationDefaultValue(3u, CultureInfo.CurrentCulture.Name);

                // Data that already has a Pattern is left as it is; only old data is converted.
                if (!message.IsExplicitlySet(4u))
                {
                    if (!message.IsExplicitlySet(1u))
                    {
                        // Without either the old or the new pattern there is nothing to migrate
                        // from, so loading fails.
                        throw new InvalidOperationException("Cannot migrate when the old value is missing");
                    }

                    var oldValue = message.GetMemberValue<string>(1u);
                    var newValue = DateTimeModifierMigrator.MigratePattern(oldValue);

                    message.OverwriteValue(4u, newValue);
                }

                // The locale is migrated from member 3 or its default value, and only when no
                // Localization was saved.
                if (!message.IsExplicitlySet(5u))
                {
                    if (!message.IsExplicitlySet(3u))
                    {
                        throw new InvalidOperationException("Cannot migrate when the old value is missing");
                    }

                    var oldValue = message.GetMemberValue<string>(3u);
                    var newValue = DateTimeModifierMigrator.MigrateLocale(oldValue);

                    message.OverwriteValue(5u, newValue);
                }
            }
        }

        #endregion
    }
}
