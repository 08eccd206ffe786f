/*
 * Turns a DateTimeInvariant into display text using its format pattern and a culture. Render first
 * lets AdjustForSystemPattern replace a recognised system date or time tag with a pattern taken
 * from the culture's DateTimeFormat. RenderCore then runs Parse over the result with a fresh
 * StringBuilder. Parse hands each pattern character to a segment type: that type's Parse moves the
 * shared index and its Render appends to the builder, and anything unrecognised goes through
 * TextSegment. The class keeps no state beyond static read-only pattern constants.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering.DateTime;

namespace Dratanor.Data.TextRendering;

public sealed class DateTimeInvariantTextRenderer : IDateTimeInvariantTextRenderer
{
    /// <summary>
    /// Fallback passed next to the culture's FullDateTimePattern when the [$-x-sysdate-full] tag
    /// matches; each other *Fallback string is paired with its own culture pattern the same way.
    /// </summary>
    private static readonly string? s_systemFullDateFallback = "dddd, mmmm dd, yyyy";

    private static readonly ReadOnlyMemory<char> s_systemFullDatePrefix = "[$-x-sysdate-full]".AsMemory();

    private static readonly string? s_systemLongDateFallback = "dddd, mmmm dd, yyyy";

    /// <summary>
    /// Includes the closing bracket, so longer tags such as [$-x-sysdate-full] or [$-x-sysdate-ym]
    /// do not match this prefix and reach their own checks further down.
    /// </summary>
    private static readonly ReadOnlyMemory<char> s_systemLongDatePrefix1 = "[$-x-sysdate]".AsMemory();

    /// <summary>
    /// Alternative prefix that selects the same long date branch as s_systemLongDatePrefix1.
    /// </summary>
    private static readonly ReadOnlyMemory<char> s_systemLongDatePrefix2 = "[$-F800]".AsMemory();

    private static readonly string? s_systemLongTimeFallback = "h:mm:ss AM/PM";

    private static readonly ReadOnlyMemory<char> s_systemLongTimePrefix1 = "[$-x-systime]".AsMemory();

    /// <summary>
    /// Alternative prefix that selects the same long time branch as s_systemLongTimePrefix1.
    /// </summary>
    private static readonly ReadOnlyMemory<char> s_systemLongTimePrefix2 = "[$-F400]".AsMemory();

    private static readonly ReadOnlyMemory<char> s_systemMonthDayPrefix = "[$-x-sysdate-monthday]".AsMemory();

    private static readonly ReadOnlyMemory<char> s_systemMonthDayShortPrefix = "[$-x-sysdate-monthdayshort]".AsMemory();

    private static readonly string? s_systemShortDateFallback = "m/d/yyyy";

    private static readonly ReadOnlyMemory<char> s_systemShortDatePatternPrefix = "[$-x-sysdate-short]".AsMemory();

    /// <summary>
    /// Unlike the other fields, this one is compared for equality with the whole pattern. Only an
    /// exact, case-insensitive m/d/yyyy is treated as the culture short date, and longer patterns
    /// that start with it are left alone.
    /// </summary>
    private static readonly ReadOnlyMemory<char> s_systemShortDatePattern = "m/d/yyyy".AsMemory();

    private static readonly ReadOnlyMemory<char> s_systemShortNoYearPrefix = "[$-x-sysdate-shortdate-noyear]".AsMemory();

    private static readonly string? s_systemShortTimeFallback = "h:mm AM/PM";

    // SML's `[$-x-systime-short]` means "h:mm AM/PM" (short
    // hour:minute, no seconds). Map to the culture's ShortTimePattern.
    private static readonly ReadOnlyMemory<char> s_systemShortTimePrefix = "[$-x-systime-short]".AsMemory();

    private static readonly string? s_systemYearMonthDateFallback = "MMMM yyyy";

    private static readonly ReadOnlyMemory<char> s_systemYearMonthDatePrefix = "[$-x-sysdate-ym]".AsMemory();

    /// <summary>
    /// Checks the tags in a fixed order, and the first branch that matches decides the pattern.
    /// Anything after the tag is dropped, because each branch returns only the converted culture
    /// pattern. Comparisons are ordinal and case-insensitive, and a pattern with no matching tag is
    /// returned unchanged.
    /// </summary>
    private static ReadOnlySpan<char> AdjustForSystemPattern(ReadOnlySpan<char> pattern, CultureInfo culture)
    {
        if (pattern.StartsWith(s_systemLongDatePrefix1.Span, StringComparison.OrdinalIgnoreCase) ||
            pattern.StartsWith(s_systemLongDatePrefix2.Span, StringComparison.OrdinalIgnoreCase))
        {
            return DateTimeInvariantFormatConverter
                .FromSystemPatternSafe(culture.DateTimeFormat.LongDatePattern, s_systemLongDateFallback).AsSpan();
        }

        if (pattern.StartsWith(s_systemLongTimePrefix1.Span, StringComparison.OrdinalIgnoreCase) ||
            pattern.StartsWith(s_systemLongTimePrefix2.Span, StringComparison.OrdinalIgnoreCase))
        {
            return DateTimeInvariantFormatConverter
                .FromSystemPatternSafe(culture.DateTimeFormat.LongTimePattern, s_systemLongTimeFallback).AsSpan();
        }

        if (pattern.Equals(s_systemShortDatePattern.Span, StringComparison.OrdinalIgnoreCase) ||
            pattern.StartsWith(s_systemShortDatePatternPrefix.Span, StringComparison.OrdinalIgnoreCase))
        {
            return DateTimeInvariantFormatConverter
                .FromSystemPatternSafe(culture.DateTimeFormat.ShortDatePattern, s_systemShortDateFallback).AsSpan();
        }

        if (pattern.StartsWith(s_systemFullDatePrefix.Span, StringComparison.OrdinalIgnoreCase))
        {
            return DateTimeInvariantFormatConverter
                .FromSystemPatternSafe(culture.DateTimeFormat.FullDateTimePattern, s_systemFullDateFallback).AsSpan();
        }

        if (pattern.StartsWith(s_systemYearMonthDatePrefix.Span, StringComparison.OrdinalIgnoreCase))
        {
            return DateTimeInvariantFormatConverter
                .FromSystemPatternSafe(culture.DateTimeFormat.YearMonthPattern, s_systemYearMonthDateFallback).AsSpan();
        }

        if (pattern.StartsWith(s_systemShortTimePrefix.Span, StringComparison.OrdinalIgnoreCase))
        {
            return DateTimeInvariantFormatConverter
                .FromSystemPatternSafe(culture.DateTimeFormat.ShortTimePattern, s_systemShortTimeFallback).AsSpan();
        }

        if (pattern.StartsWith(s_systemMonthDayPrefix.Span, StringComparison.OrdinalIgnoreCase))
        {
            // MonthDayPattern serves as its own fallback, since there is no fixed constant for
            // month and day.
            return DateTimeInvariantFormatConverter.FromSystemPatternSafe(culture.DateTimeFormat.MonthDayPattern,
                culture.DateTimeFormat.MonthDayPattern).AsSpan();
        }

        if (pattern.StartsWith(s_systemMonthDayShortPrefix.Span, StringComparison.OrdinalIgnoreCase))
        {
            // Shortens the full month name to the abbreviated one, so "MMMM d" becomes "MMM d",
            // and keeps the unmodified MonthDayPattern as the fallback.
            return DateTimeInvariantFormatConverter.FromSystemPatternSafe(
                culture.DateTimeFormat.MonthDayPattern.Replace("MMMM", "MMM"),
                culture.DateTimeFormat.MonthDayPattern).AsSpan();
        }

        if (pattern.StartsWith(s_systemShortNoYearPrefix.Span, StringComparison.OrdinalIgnoreCase))
        {
            // Removes the year, then strips the separator left behind. With ShortDatePattern
            // "M/d/yyyy" and separator "/", Replace gives "M/d/" and TrimDate yields "M/d".
            return DateTimeInvariantFormatConverter.FromSystemPatternSafe(
                TrimDate(culture.DateTimeFormat.ShortDatePattern.Replace("yyyy", null), culture.DateTimeFormat),
                culture.DateTimeFormat.MonthDayPattern).AsSpan();
        }

        return pattern;
    }

    /// <summary>
    /// Walks the pattern once, appending to builder. Each segment Parse receives i by ref so it can
    /// move the cursor across the characters it consumed, and the loop's increment then steps past
    /// them.
    /// </summary>
    private static void Parse(ReadOnlySpan<char> pattern, DateTimeInvariant dateTime, CultureInfo culture,
        StringBuilder builder)
    {
        for (var i = 0; i < pattern.Length; i++)
        {
            char current = pattern[i];

            switch (current)
            {
                // A semicolon ends rendering, so only the part before the first ';' is output.
                case ';':
                    return;

                case 'M' or 'm':
                {
                    MonthOrMinuteResult segment = MonthOrMinuteSegment.Parse(pattern, ref i);
                    MonthOrMinuteSegment.Render(segment, dateTime, culture, builder);
                    break;
                }

                case 'D' or 'd':
                {
                    DaySegmentKind segment = DaySegment.Parse(pattern, ref i);
                    DaySegment.Render(segment, dateTime, culture, builder);
                    break;
                }

                case 'Y' or 'y':
                {
                    YearSegmentKind segment = YearSegment.Parse(pattern, ref i);
                    YearSegment.Render(segment, dateTime, culture, builder);
                    break;
                }

                case 'Q' or 'q':
                {
                    QuarterSegmentKind segment = QuarterSegment.Parse(pattern, ref i);
                    QuarterSegment.Render(segment, dateTime, culture, builder);
                    break;
                }

                case 'W' or 'w':
                {
                    WeekSegmentKind segment = WeekSegment.Parse(pattern, ref i);
                    WeekSegment.Render(segment, dateTime, culture, builder);
                    break;
                }

                case 'H' or 'h':
                {
                    HourResult segment = HourSegment.Parse(pattern, ref i);
                    HourSegment.Render(segment, dateTime, culture, builder);
                    break;
                }

                case 'S' or 's':
                {
                    SecondSegmentKind segment = SecondSegment.Parse(pattern, ref i);
                    SecondSegment.Render(segment, dateTime, culture, builder);
                    break;
                }

                // A, '.' and '/' are segments only when their parser recognises them; when it
                // returns None they fall through to the literal text handling in default.
                case 'A' or 'a':
                {
                    AmPmSegmentKind segment = AmPmSegment.Parse(pattern, ref i);
                    if (segment != AmPmSegmentKind.None)
                    {
                        AmPmSegment.Render(segment, dateTime, culture, builder);
                        break;
                    }

                    goto default;
                }

                case '.':
                {
                    MillisecondSegmentKind segment = MillisecondSegment.Parse(pattern, ref i);
                    if (segment != MillisecondSegmentKind.None)
                    {
                        MillisecondSegment.Render(segment, dateTime, culture, builder);
                        break;
                    }

                    goto default;
                }

                case '/':
                {
                    DateSeparatorSegmentKind segment = DateSeparatorSegment.Parse(pattern, ref i);
                    if (segment != DateSeparatorSegmentKind.None)
                    {
                        DateSeparatorSegment.Render(segment, dateTime, culture, builder);
                        break;
                    }

                    goto default;
                }

                // Bracketed content is handed to BracketSegment.Skip, and this method appends
                // nothing for it.
                case '[':
                {
                    BracketSegment.Skip(pattern, ref i);
                    break;
                }

                // Digits, '#' and '?' are rejected here; the exception names the character, its
                // index and the full pattern.
                case '#' or '?' or >= '0' and <= '9':
                    throw new ArgumentException(
                        $"Invalid pattern identifier '{current}' at index {i} in pattern '{pattern.ToString()}'",
                        nameof(pattern));

                default:
                {
                    PatternSegment segment = TextSegment.Parse(pattern, ref i);
                    TextSegment.Render(segment, dateTime, culture, builder);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Removes one leading and one trailing DateSeparator. For example, "yyyy-MM-dd" with the year
    /// removed is "-MM-dd", which becomes "MM-dd".
    /// </summary>
    private static string TrimDate(string? format, DateTimeFormatInfo dateTimeFormat)
    {
        if (format.StartsWith(dateTimeFormat.DateSeparator))
        {
            format = format.Substring(dateTimeFormat.DateSeparator.Length);
        }

        if (format.EndsWith(dateTimeFormat.DateSeparator))
        {
            format = format.Substring(0, format.Length - dateTimeFormat.DateSeparator.Length);
        }

        return format;
    }

    /// <summary>
    /// Pattern adjustment must run before RenderCore; otherwise system tags would reach Parse as
    /// ordinary bracketed input.
    /// </summary>
    public static string Render(DateTimeInvariant dateTime, CultureInfo culture)
    {
        var pattern = AdjustForSystemPattern(dateTime.Format.Pattern.AsSpan(), culture);
        var result = RenderCore(pattern, dateTime, culture);
        return result;
    }

    /// <summary>
    /// Explicit interface member that forwards to the static Render, so both entry points give
    /// identical output.
    /// </summary>
    string IDateTimeInvariantTextRenderer.Render(DateTimeInvariant dateTime, CultureInfo culture) => Render(dateTime, culture);

    private static string RenderCore(ReadOnlySpan<char> pattern, DateTimeInvariant dateTime, CultureInfo culture)
    {
        // Each call builds into its own StringBuilder, so separate renders share no buffer.
        var stringBuilder = new StringBuilder();
        Parse(pattern, dateTime, culture, stringBuilder);
        return stringBuilder.ToString();
    }
}
