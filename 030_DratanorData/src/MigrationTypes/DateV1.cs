/*
 * Obsolete date types kept for reading older data. DateV1 pairs a DateTime with a DateFormatV1,
 * which holds a format string, a locale and the date localization derived from that locale.
 * DateV1's migration turns a string stored at index 1 into a DateFormatV1 that uses the current
 * culture. DateFormatV1's migration supplies a default localization derived from its stored
 * locale.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Data.MigrationTypes;

[Obsolete("Exists only as a migration type")]
public sealed class DateFormatV1
{
    public class Serializer : CompositeSerializer<DateFormatV1>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, "Format");
            RegisterMember<string>(1, "Locale");
            RegisterMember<DateFormatLocalizationInfo>(2, "LocalizationInfo");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            var locale = message.GetMemberValue<string>(1);
            // An unknown locale falls back to invariant culture settings here instead of throwing.
            message.SetMigrationDefaultValue(
                2,
                DateFormatLocalizationInfo.FromCulture(CultureInfoProvider.Get(locale, System.Globalization.CultureInfo.InvariantCulture)));
        }
    }

    internal DateFormatV1(string format, string locale)
    {
        Format = format;
        Locale = locale;
        // Unlike the serializer path, FromName has no fallback, so an unknown locale throws here.
        LocalizationInfo = DateFormatLocalizationInfo.FromName(locale);
    }

    public string Format { get; }
    public string Locale { get; }
    public DateFormatLocalizationInfo LocalizationInfo { get; }
}

[Obsolete("Exists only as a migration type")]
public struct DateV1
{
    public sealed class Serializer : CompositeSerializer<DateV1>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<DateTime>(0, "Value");
            // Index 1 is registered only for migration; it holds the older string value that
            // becomes the format pattern.
            RegisterMigration<string>(1);
            RegisterMember<DateFormatV1>(2, "Format");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            uint valueMemberIndex = 1;
            uint formatMemberIndex = 2;

            var valueExplicitlySet = message.IsExplicitlySet(valueMemberIndex);
            var formatExplicitlySet = message.IsExplicitlySet(formatMemberIndex);
            // Applies only when the old string exists and no format was stored. The string becomes
            // the pattern, and the machine's current culture becomes the locale, not any stored
            // culture.
            if (valueExplicitlySet && !formatExplicitlySet)
            {
                var locale = System.Globalization.CultureInfo.CurrentCulture.Name;

                var dateFormatV1 = new DateFormatV1(message.GetMemberValue<string>(valueMemberIndex), locale);
                message.OverwriteValue(formatMemberIndex, dateFormatV1);
            }
        }
    }

    public DateFormatV1 Format { get; }
    public DateTime Value { get; }
}
