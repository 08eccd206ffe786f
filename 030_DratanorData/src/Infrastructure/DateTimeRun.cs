/*
 * An immutable inline holding a DateTimeInvariant, a date-time paired with a format, plus a text
 * style. Plain text comes from DateTimeInvariantTextRenderer for a given culture or the current
 * one. Data equality defers to the style and to the date's own IsDataEqual. The nested serializer
 * upgrades older data that stored a DateV1 in member 0 into the DateTimeInvariant in member 2.
 */
using System.Globalization;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;
using Dratanor.Data.TextRendering;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// A dateTime value as inline
/// </summary>
public sealed class DateTimeRun : IInline, ITextContentV1
{
    public static DateTimeRun Create(DateTime dateTime, string pattern, TextStyle style)
    {
        // Wraps the raw DateTime with a DateTimeInvariantFormat built from the pattern string,
        // passing the pattern on as given.
        return new DateTimeRun(new DateTimeInvariant(dateTime, new DateTimeInvariantFormat(pattern)), style);
    }

    public DateTimeRun(DateTimeInvariant dateTime, TextStyle textStyle)
    {
        DateTime = dateTime;
        TextStyle = textStyle ?? throw new ArgumentNullException(nameof(textStyle));
    }

    public DateTimeInvariant DateTime { get; }

    public TextStyle TextStyle { get; }

    public bool Equals(DateTimeRun? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return DateTime.Equals(other.DateTime) && TextStyle.Equals(other.TextStyle);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as DateTimeRun);
    }

    public override int GetHashCode()
    {
        // Only the date feeds the hash, which agrees with Equals since equal runs share a date.
        return DateTime.GetHashCode();
    }

    public bool IsDataEqual(DateTimeRun? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return TextStyle.IsDataEqual(other.TextStyle, config) && DateTime.IsDataEqual(other.DateTime, config);
    }

    public bool IsDataEqual(IInline? other, ContentConfig config)
    {
        return other is DateTimeRun run && IsDataEqual(run, config);
    }

    public string ToPlainText()
    {
        // The result depends on the thread's current culture, so the same run can render
        // differently in different environments; use the overload for a fixed culture.
        return ToPlainText(CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Converts the <see cref="DateTime"/> to a string using the specified <paramref name="culture"/>.
    /// </summary>
    /// <param name="culture">Sets the culture which is used to format the date into a string.</param>
    /// <returns>A string</returns>
    public string ToPlainText(CultureInfo culture)
    {
        return DateTimeInvariantTextRenderer.Render(DateTime, culture);
    }

    public IInline WithTextStyle(TextStyle textStyle)
    {
        return new DateTimeRun(DateTime, textStyle);
    }

    /// <summary>
    /// Serializing a <see cref="DateTimeRun"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DateTimeRun>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMigration<DateV1>(0);
            RegisterMember<TextStyle>(1, nameof(TextStyle));
            RegisterMember<DateTimeInvariant>(2, nameof(DateTime));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Member 2 wins when present, and member 0 is then ignored; otherwise the DateV1 in
            // member 0 is converted and written into member 2.
            if (!message.IsExplicitlySet(2))
            {
                if (message.IsExplicitlySet(0))
                {
                    var value = DateTimeInvariantMigrator.Migrate(message.GetMemberValue<DateV1>(0));
                    message.OverwriteValue(2, value);
                }
                else
                {
                    // Data holding neither member cannot produce a date, so deserialization fails
                    // here instead of yielding a run without a date.
                    throw new InvalidOperationException("Cannot migrate when the old value is missing");
                }
            }
        }
    }
}
