/*
 * Parses one run of m letters in a date pattern into either a minute kind or a month kind, and
 * renders that kind for a date using the culture's month names. Parse consumes the run through
 * SegmentRun.Read and looks at the nearest letters before and after it to tell minutes from
 * months. Render writes whichever kind is set, checking the minute kind first.
 */
using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// A run of 'm' is the minute when it has one or two letters and follows an hour or precedes a
/// second (separators between them aside); otherwise it is the month: "m" and "mm" its number,
/// "mmm" its abbreviation, "mmmm" its name and "mmmmm" the name's first letter. A run that starts
/// with 'M' writes month names with an upper-case initial.
/// </summary>
public static class MonthOrMinuteSegment {

	public static MonthOrMinuteResult Parse(ReadOnlySpan<char> pattern, ref int index) {
		var startIndex = index;
		// Only the run's first letter decides capitalization, and SegmentRun.Read counts both
		// cases, so "Mm" is a capitalized run of two.
		var isCapitalized = pattern[index] == 'M';
		var count = SegmentRun.Read(pattern, ref index, c => c == 'm' || c == 'M');

		// The neighbouring letters are compared without regard to case, and anything that is not a
		// letter is skipped, so in "hh:mm" the run is a minute. A run of three or more letters is
		// always a month.
		if (count <= 2 && (IsLetter(PreviousLetter(pattern, startIndex), 'h') || IsLetter(NextLetter(pattern, index), 's'))) {
			var minuteKind = count == 1 ? MinuteSegmentKind.DigitExcludingLeadingZero : MinuteSegmentKind.DigitIncludingLeadingZero;
			return new MonthOrMinuteResult(MonthSegmentKind.None, minuteKind);
		}

		// A run of four letters, and any run of six or more, gives the full name.
		var monthKind = count switch {
			1 => MonthSegmentKind.DigitExcludingLeadingZero,
			2 => MonthSegmentKind.DigitIncludingLeadingZero,
			3 => isCapitalized ? MonthSegmentKind.CapitalizedThreeLetterAbbreviation : MonthSegmentKind.ThreeLetterAbbreviation,
			5 => isCapitalized ? MonthSegmentKind.CapitalizedSingleLetter : MonthSegmentKind.SingleLetter,
			_ => isCapitalized ? MonthSegmentKind.CapitalizedFullName : MonthSegmentKind.FullName,
		};
		return new MonthOrMinuteResult(monthKind, MinuteSegmentKind.None);
	}

	public static void Render(MonthOrMinuteResult result, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		var month = dateTime.Value.Month;
		var format = culture.DateTimeFormat;

		// A minute kind wins and ends the call. "#0" drops the leading zero, so minute 5 gives
		// "5", while "00" gives "05".
		switch (result.MinuteKind) {
			case MinuteSegmentKind.DigitExcludingLeadingZero:
				builder.Append(dateTime.Value.Minute.ToString("#0"));
				return;

			case MinuteSegmentKind.DigitIncludingLeadingZero:
				builder.Append(dateTime.Value.Minute.ToString("00"));
				return;
		}

		switch (result.MonthKind) {
			case MonthSegmentKind.DigitExcludingLeadingZero:
				builder.Append(month.ToString("#0"));
				break;

			case MonthSegmentKind.DigitIncludingLeadingZero:
				builder.Append(month.ToString("00"));
				break;

			// Month names come from the culture, and the non-capitalized kinds keep whatever case
			// the culture gives them.
			case MonthSegmentKind.ThreeLetterAbbreviation:
				builder.Append(format.GetAbbreviatedMonthName(month));
				break;

			case MonthSegmentKind.FullName:
				builder.Append(format.GetMonthName(month));
				break;

			case MonthSegmentKind.SingleLetter:
				builder.Append(format.GetMonthName(month)[0]);
				break;

			case MonthSegmentKind.CapitalizedThreeLetterAbbreviation:
				builder.Append(Capitalize(format.GetAbbreviatedMonthName(month), culture));
				break;

			case MonthSegmentKind.CapitalizedFullName:
				builder.Append(Capitalize(format.GetMonthName(month), culture));
				break;

			case MonthSegmentKind.CapitalizedSingleLetter:
				builder.Append(char.ToUpper(format.GetMonthName(month)[0], culture));
				break;

			// Reached when neither kind is set, for example a result with MonthKind None and
			// MinuteKind None.
			default:
				throw new InvalidOperationException($"Invalid segment kind: [{result.MonthKind}]");
		}
	}

	/// <summary>
	/// Upper-cases only the first character, by the culture's rules, and leaves an empty name
	/// unchanged.
	/// </summary>
	private static string Capitalize(string name, CultureInfo culture)
		=> name.Length == 0 ? name : char.ToUpper(name[0], culture) + name.Substring(1);

	/// <summary>
	/// A missing letter never matches, and expected must be given in lower case.
	/// </summary>
	private static bool IsLetter(char? letter, char expected)
		=> letter is { } value && char.ToLowerInvariant(value) == expected;

	/// <summary>
	/// Returns the nearest letter before index, skipping digits, punctuation and spaces, or null
	/// when the start of the pattern is reached.
	/// </summary>
	private static char? PreviousLetter(ReadOnlySpan<char> pattern, int index) {
		for (var i = index - 1; i >= 0; i--) {
			if (char.IsLetter(pattern[i]))
				return pattern[i];
		}

		return null;
	}

	/// <summary>
	/// Searches from index + 1 onward and returns null when no letter follows.
	/// </summary>
	private static char? NextLetter(ReadOnlySpan<char> pattern, int index) {
		for (var i = index + 1; i < pattern.Length; i++) {
			if (char.IsLetter(pattern[i]))
				return pattern[i];
		}

		return null;
	}
}
