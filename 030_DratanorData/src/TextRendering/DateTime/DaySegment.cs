/*
 * Parses a run of 'd' or 'D' characters in a pattern into a day format kind, then renders that
 * kind from a date value and culture. Parse leaves the cursor on the run's last letter, and Render
 * writes either the day of the month or a weekday name.
 */
using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

public static class DaySegment {

	public static DaySegmentKind Parse(ReadOnlySpan<char> pattern, ref int index) {
		static DaySegmentKind getKind(int count) {
			// Runs of one to five letters are cast directly to the enum value with that number;
			// longer runs, such as eight letters, become FullName.
			if (count <= 5)
				return (DaySegmentKind) count;
			return DaySegmentKind.FullName;
		}
		static bool isDay(char d) {
			return d == 'd' || d == 'D';
		}

		var startIndex = index;

		// Move the cursor to the end of the digit.
		var endIndex = index + 1;
		for (; pattern.Length > endIndex && isDay(pattern[endIndex]); endIndex++) {
		}

		var itemCount = endIndex - startIndex;
		// For "ddd" at index 0, itemCount is 3 and index moves to 2, the last letter.
		index += itemCount - 1;

		return getKind(itemCount);
	}
	public static void Render(DaySegmentKind kind, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		switch (kind) {
			case DaySegmentKind.DigitExcludingLeadingZero:
				builder.Append(dateTime.Value.Day.ToString("#0"));
				break;

			case DaySegmentKind.DigitIncludingLeadingZero:
				builder.Append(dateTime.Value.Day.ToString("00"));
				break;

			case DaySegmentKind.ThreeLetterAbbreviation: {
					// The weekday is taken from the culture's own calendar before the name is
					// looked up.
					var day = culture.DateTimeFormat.Calendar.GetDayOfWeek(dateTime.Value);
					var abbreviatedDayName = culture.DateTimeFormat.GetAbbreviatedDayName(day);
					builder.Append(abbreviatedDayName);
					break;
				}

			case DaySegmentKind.FullName: {
					var day = culture.DateTimeFormat.Calendar.GetDayOfWeek(dateTime.Value);
					var dayName = culture.DateTimeFormat.GetDayName(day);
					builder.Append(dayName);
					break;
				}

			case DaySegmentKind.SingleLetter: {
					var day = culture.DateTimeFormat.Calendar.GetDayOfWeek(dateTime.Value);
					var abbreviatedDayName = culture.DateTimeFormat.GetAbbreviatedDayName(day);
					// This writes the first character of the abbreviated name, not a separate
					// one-letter name.
					builder.Append(abbreviatedDayName[0]);
					break;
				}

			default:
				throw new InvalidOperationException($"Invalid segment kind: [{kind}]");
		}
	}
}
