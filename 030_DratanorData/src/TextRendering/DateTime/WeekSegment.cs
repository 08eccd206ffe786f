using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// Lower-case 'w' gives the week of the year ("w" unpadded, "ww" padded); upper-case 'W' gives the
/// word for week ("W" its first letter, "WW" or more the whole word). So "Ww" reads "W7" and
/// "WWW w" reads "Week 7". The week follows the culture's calendar week rule and first weekday.
/// </summary>
public static class WeekSegment {

	private const string c_week = "Week";

	public static WeekSegmentKind Parse(ReadOnlySpan<char> pattern, ref int index) {
		var letter = pattern[index];
		var count = SegmentRun.Read(pattern, ref index, c => c == letter);

		if (letter == 'W')
			return count == 1 ? WeekSegmentKind.FirstLetter : WeekSegmentKind.FullWord;

		return count == 1 ? WeekSegmentKind.DigitExcludingLeadingZero : WeekSegmentKind.DigitIncludingLeadingZero;
	}

	public static void Render(WeekSegmentKind kind, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		switch (kind) {
			case WeekSegmentKind.DigitExcludingLeadingZero:
				builder.Append(GetWeek(dateTime, culture).ToString("#0"));
				break;

			case WeekSegmentKind.DigitIncludingLeadingZero:
				builder.Append(GetWeek(dateTime, culture).ToString("00"));
				break;

			case WeekSegmentKind.FullWord:
				builder.Append(c_week);
				break;

			case WeekSegmentKind.FirstLetter:
				builder.Append(c_week[0]);
				break;

			default:
				throw new InvalidOperationException($"Invalid segment kind: [{kind}]");
		}
	}

	private static int GetWeek(DateTimeInvariant dateTime, CultureInfo culture)
		=> culture.Calendar.GetWeekOfYear(dateTime.Value, culture.DateTimeFormat.CalendarWeekRule, culture.DateTimeFormat.FirstDayOfWeek);
}
