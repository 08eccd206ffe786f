/*
 * Holds the localization settings of content: a date part made of a culture name and a first day
 * of week, a number part, a locale and a language. Both classes are built from a CultureInfo and
 * compare by value. Their Serializers map members to fixed indexes, and Migrate derives values for
 * members that older data lacks by looking the culture up again from its stored name.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Serialization.Composites;
using System;
using System.Globalization;

namespace Dratanor.Data.Localization;

public class DateFormatLocalizationInfo : IEquatable<DateFormatLocalizationInfo?>, IDataEquatable<DateFormatLocalizationInfo, ContentConfig>
{
    /// <summary>
    /// The first day of week is copied from the culture when the object is created, so equality
    /// compares this stored value and not current culture data.
    /// </summary>
    public static DateFormatLocalizationInfo FromCulture(CultureInfo cultureInfo)
      => new DateFormatLocalizationInfo(cultureInfo.Name, cultureInfo.DateTimeFormat.FirstDayOfWeek);

    /// <summary>
    /// Uses the lookup without a fallback, so an unknown name throws CultureNotFoundException.
    /// </summary>
    public static DateFormatLocalizationInfo FromName(string cultureName)
        => FromCulture(CultureInfoProvider.Get(cultureName));

    public sealed class Serializer : CompositeSerializer<DateFormatLocalizationInfo>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, "CultureName");
            RegisterMember<DayOfWeek>(1, "FirstDayOfWeek");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // When index 1 was not stored, it is recomputed from the culture name at index 0; for
            // example, "en-US" gives Sunday. An unknown name throws here, because this lookup has
            // no fallback.
            if (!message.IsExplicitlySet(1))
            {
                var migratedDayOfWeek = CultureInfoProvider
                    .Get(message.GetMemberValue<string>(0))
                    .DateTimeFormat.FirstDayOfWeek;

                message.OverwriteValue(1, migratedDayOfWeek);
            }
        }
    }

    /// <summary>
    /// Private, so instances come only from FromCulture, FromName or the serializer.
    /// </summary>
    private DateFormatLocalizationInfo(string cultureName, DayOfWeek firstDayOfWeek)
    {
        CultureName = cultureName ?? throw new ArgumentNullException(nameof(cultureName));
        FirstDayOfWeek = firstDayOfWeek;
    }

    public string CultureName { get; }
    public DayOfWeek FirstDayOfWeek { get; }

    public bool Equals(DateFormatLocalizationInfo? other) =>
      other is not null
      && other.CultureName == CultureName
      && other.FirstDayOfWeek == FirstDayOfWeek;

    public override bool Equals(object? obj)
    {
        if (obj is not DateFormatLocalizationInfo other)
        {
            return false;
        }

        return Equals(other);
    }

    public override int GetHashCode() => HashCode.Combine(CultureName, FirstDayOfWeek);

    /// <summary>
    /// Culture and first day count only when the ValueFormat flag is set; without the flag, any two
    /// instances are data-equal.
    /// </summary>
    public bool IsDataEqual(DateFormatLocalizationInfo other, ContentConfig config)
    {
        if (config.HasFlag(ContentConfig.ValueFormat))
        {
            if (!CultureName.Equals(other.CultureName) || FirstDayOfWeek != other.FirstDayOfWeek)
            {
                return false;
            }
        }
        return true;
    }
}

public class LocalizationInfo : IEquatable<LocalizationInfo?>
{
    public static LocalizationInfo FromCulture(CultureInfo cultureInfo)
    {
        var numberInfo = NumberFormatLocalizationInfo.FromCulture(cultureInfo);
        var dateInfo = DateFormatLocalizationInfo.FromCulture(cultureInfo);
        return new LocalizationInfo(
            numberInfo,
            dateInfo,
            cultureInfo.Name
        );
    }

    /// <summary>
    /// Built once from the invariant culture and shared by every caller.
    /// </summary>
    public static LocalizationInfo Invariant { get; } = FromCulture(CultureInfo.InvariantCulture);

    public sealed class Serializer : CompositeSerializer<LocalizationInfo>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<NumberFormatLocalizationInfo>(0, "NumberFormatLocalizationInfo");
            RegisterMember<string>(1, "Locale");
            RegisterMember<DateFormatLocalizationInfo>(2, "DateFormatLocalizationInfo");
            RegisterMember<string>(3, "Language");
        }

        /// <summary>
        /// Indexes 2 and 3 get migration defaults here, and both are derived from the locale stored
        /// at index 1.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // An unknown locale gives invariant date settings, and the language default simply
            // repeats the locale.
            var migratedLocale = message.GetMemberValue<string>(1);

            // date format localization
            message.SetMigrationDefaultValue(
                2,
                DateFormatLocalizationInfo.FromCulture(CultureInfoProvider.Get(migratedLocale, CultureInfo.InvariantCulture)));

            // language
            message.SetMigrationDefaultValue(3, migratedLocale);
        }
    }

    public LocalizationInfo(
        NumberFormatLocalizationInfo numberFormatLocalizationInfo,
        DateFormatLocalizationInfo dateFormatLocalizationInfo,
        string locale,
        string language)
    {
        NumberFormatLocalizationInfo = numberFormatLocalizationInfo;
        DateFormatLocalizationInfo = dateFormatLocalizationInfo;
        Locale = locale;
        Language = language;
    }

    /// <summary>
    /// A convenience overload that also uses the locale as the language.
    /// </summary>
    public LocalizationInfo(
    NumberFormatLocalizationInfo numberFormatLocalizationInfo,
    DateFormatLocalizationInfo dateFormatLocalizationInfo,
    string locale)
    : this(numberFormatLocalizationInfo, dateFormatLocalizationInfo, locale, locale)
    {
    }

    public DateFormatLocalizationInfo DateFormatLocalizationInfo { get; }
    public string Language { get; }
    public string Locale { get; }
    public NumberFormatLocalizationInfo NumberFormatLocalizationInfo { get; }

    /// <summary>
    /// Equality compares all four members, language included.
    /// </summary>
    public bool Equals(LocalizationInfo? other)
        => other is not null
        && other.NumberFormatLocalizationInfo.Equals(NumberFormatLocalizationInfo)
        && other.DateFormatLocalizationInfo.Equals(DateFormatLocalizationInfo)
        && other.Locale == Locale
        && other.Language == Language;

    public override bool Equals(object? obj)
    {
        if (obj is not LocalizationInfo other)
        {
            return false;
        }

        return Equals(other);
    }

    /// <summary>
    /// Language is not part of the hash, so instances that differ only in language are unequal but
    /// can share a hash.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(NumberFormatLocalizationInfo, DateFormatLocalizationInfo, Locale);

    public override string ToString() => Locale;

    /// <summary>
    /// Returns a new instance with the given language, and the same number, date and locale parts.
    /// </summary>
    public LocalizationInfo WithLanguage(string language)
        => new LocalizationInfo(NumberFormatLocalizationInfo, DateFormatLocalizationInfo, Locale, language);
}
