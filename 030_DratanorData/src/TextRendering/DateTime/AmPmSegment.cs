/*
 * Recognizes AM/PM tokens in a date-time pattern and appends the matching designator for a time of
 * day. Parse is called with the cursor on an 'a' or 'A'; on a match it leaves the cursor on the
 * token's last character and returns the kind. Render then takes that kind with the value and
 * culture. The two culture extensions supply the designator text and fall back to fixed text when
 * the culture's designator is blank.
 */
using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

public static class AmPmSegment {

	/// <summary>
	/// This check ignores case, while Parse matches exactly, so a pattern holding "Am/Pm" is
	/// reported here but Parse returns None for it.
	/// </summary>
	internal static bool ContainsIdentifier(ReadOnlySpan<char> pattern) {
		return
			pattern.Contains(s_regularLowercase.Span, StringComparison.OrdinalIgnoreCase) ||
			pattern.Contains(s_shortLowercase.Span, StringComparison.OrdinalIgnoreCase);
	}
	public static AmPmSegmentKind Parse(ReadOnlySpan<char> pattern, ref int index) {
		switch (pattern[index]) {
			case 'a':
				if (MatchSubstring(pattern, s_regularLowercase.Span, index)) {
					// Advancing by the length minus one leaves index on the token's last
					// character, for example moving from 0 to 4 for "am/pm".
					index += s_regularLowercase.Length - 1;
					return AmPmSegmentKind.RegularLowercase;
				}

				if (MatchSubstring(pattern, s_shortLowercase.Span, index)) {
					index += s_shortLowercase.Length - 1;
					return AmPmSegmentKind.ShortLowercase;
				}

				break;
			case 'A':
				if (MatchSubstring(pattern, s_regularUppercase.Span, index)) {
					index += s_regularUppercase.Length - 1;
					return AmPmSegmentKind.RegularUppercase;
				}
				if (MatchSubstring(pattern, s_shortUppercase.Span, index)) {
					index += s_shortUppercase.Length - 1;
					return AmPmSegmentKind.ShortUppercase;
				}

				break;
		}

		return AmPmSegmentKind.None;
	}
	public static void Render(AmPmSegmentKind kind, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		// Hours 12 through 23 select the PM designator and hours 0 through 11 select the AM one.
		var designator = dateTime.Value.Hour >= 12 ?
			culture.GetPmDesignator() :
			culture.GetAmDesignator();
		switch (kind) {
			// The lowercase and uppercase kinds produce the same output, which uses the
			// designator's own casing.
			case AmPmSegmentKind.RegularLowercase:
			case AmPmSegmentKind.RegularUppercase:
				builder.Append(designator);
				break;

			case AmPmSegmentKind.ShortLowercase:
			case AmPmSegmentKind.ShortUppercase:
				// Index 0 always exists, because the helpers below replace a null or whitespace
				// designator with a non-empty fallback.
				builder.Append(designator[0]);
				break;

			default:
				throw new InvalidOperationException($"Invalid segment kind: [{kind}]");
		}
	}

	private static bool MatchSubstring(ReadOnlySpan<char> pattern, ReadOnlySpan<char> substring, int startIndex) {
		for (var count = 0; count < substring.Length; count++) {
			// Running past the end of the pattern counts as no match, so a trailing "a/" returns
			// false instead of throwing.
			if (count + startIndex >= pattern.Length)
				return false;
			if (pattern[startIndex + count] != substring[count])
				return false;
		}

		return true;
	}

	private static readonly ReadOnlyMemory<char> s_regularLowercase = "am/pm".AsMemory();
	private static readonly ReadOnlyMemory<char> s_regularUppercase = "AM/PM".AsMemory();
	private static readonly ReadOnlyMemory<char> s_shortLowercase = "a/p".AsMemory();
	private static readonly ReadOnlyMemory<char> s_shortUppercase = "A/P".AsMemory();
	private const string c_fallbackAmDesignator = "AM";
	private const string c_fallbackPmDesignator = "PM";

	internal static string GetAmDesignator(this CultureInfo culture) {
		return !String.IsNullOrWhiteSpace(culture.DateTimeFormat.AMDesignator) ?
			culture.DateTimeFormat.AMDesignator :
			c_fallbackAmDesignator;
	}
	internal static string GetPmDesignator(this CultureInfo culture) {
		return !String.IsNullOrWhiteSpace(culture.DateTimeFormat.PMDesignator) ?
			culture.DateTimeFormat.PMDesignator :
			c_fallbackPmDesignator;
	}
}
