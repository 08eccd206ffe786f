/*
 * An immutable set of three strings: the decimal separator, the group separator and the currency
 * symbol. They come from a culture or are given directly. The With methods return changed copies,
 * equality compares all three strings ordinally, and a nested serializer registers the three
 * members.
 */
using System.Globalization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting;

/// <summary>
/// The separators and currency symbol that numbers are written with.
/// </summary>
public sealed class NumberFormatLocalizationInfo : IEquatable<NumberFormatLocalizationInfo>
{
    /// <summary>
    /// No argument may be null; empty strings are accepted.
    /// </summary>
    public NumberFormatLocalizationInfo(string decimalSeparator, string groupSeparator, string currencySymbol)
    {
        DecimalSeparator = decimalSeparator ?? throw new ArgumentNullException(nameof(decimalSeparator));
        GroupSeparator = groupSeparator ?? throw new ArgumentNullException(nameof(groupSeparator));
        CurrencySymbol = currencySymbol ?? throw new ArgumentNullException(nameof(currencySymbol));
    }

    /// <summary>
    /// Uses the culture's number separators, not its currency separators, together with its
    /// currency symbol.
    /// </summary>
    public static NumberFormatLocalizationInfo FromCulture(CultureInfo cultureInfo)
    {
        ArgumentNullException.ThrowIfNull(cultureInfo);

        var format = cultureInfo.NumberFormat;
        return new NumberFormatLocalizationInfo(format.NumberDecimalSeparator, format.NumberGroupSeparator, format.CurrencySymbol);
    }

    public string CurrencySymbol { get; }
    public string DecimalSeparator { get; }
    public string GroupSeparator { get; }

    /// <summary>
    /// Each With method builds a new instance through the constructor, so a null argument throws
    /// and the other two values carry over.
    /// </summary>
    public NumberFormatLocalizationInfo WithDecimalSeparator(string decimalSeparator) => new(decimalSeparator, GroupSeparator, CurrencySymbol);

    public NumberFormatLocalizationInfo WithGroupSeparator(string groupSeparator) => new(DecimalSeparator, groupSeparator, CurrencySymbol);

    public bool Equals(NumberFormatLocalizationInfo? other) =>
        other is not null
        && other.DecimalSeparator == DecimalSeparator
        && other.GroupSeparator == GroupSeparator
        && other.CurrencySymbol == CurrencySymbol;

    public override bool Equals(object? obj) => Equals(obj as NumberFormatLocalizationInfo);

    /// <summary>
    /// Hashes the same three strings that Equals compares, so equal instances hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(DecimalSeparator, GroupSeparator, CurrencySymbol);

    public sealed class Serializer : CompositeSerializer<NumberFormatLocalizationInfo>
    {
        /// <summary>
        /// Members are numbered 0 to 2 in constructor argument order, which differs from the order
        /// of the property declarations.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(DecimalSeparator));
            RegisterMember<string>(1, nameof(GroupSeparator));
            RegisterMember<string>(2, nameof(CurrencySymbol));
        }
    }
}
