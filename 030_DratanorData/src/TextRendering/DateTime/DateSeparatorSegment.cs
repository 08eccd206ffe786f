/*
 * Handles the '/' date separator in a pattern. Parse consumes a run of slashes, and Render appends
 * the culture's date separator.
 */
using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

public static class DateSeparatorSegment {

	public static DateSeparatorSegmentKind Parse(ReadOnlySpan<char> pattern, ref int index) {
		static DateSeparatorSegmentKind getKind(int count) {
			// Every run length produces Single.
			return DateSeparatorSegmentKind.Single;
		}
		static bool isDateSeparator(char d) {
			return d == '/';
		}

		var startIndex = index;

		// Move the cursor to the end of the digit.
		var endIndex = index + 1;
		for (; pattern.Length > endIndex && isDateSeparator(pattern[endIndex]); endIndex++) { }
		// This is one less than the run length. For "//" at index 0, endIndex stops at 2,
		// itemCount is 1, and index ends on the last slash.
		var itemCount = endIndex - startIndex - 1;
		index += itemCount;

		return getKind(itemCount);
	}
	public static void Render(DateSeparatorSegmentKind kind, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		if (kind == DateSeparatorSegmentKind.Single) {
			var separator = culture.DateTimeFormat.DateSeparator;
			builder.Append(separator);
		}
	}
}
