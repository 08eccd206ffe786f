/*
 * Parses a run of q letters into the single quarter kind and renders the quarter number of a date.
 */
using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// Any run of 'q' gives the quarter of the year, 1 to 4.
/// </summary>
public static class QuarterSegment {

	/// <summary>
	/// A run of any length and case gives the same kind.
	/// </summary>
	public static QuarterSegmentKind Parse(ReadOnlySpan<char> pattern, ref int index) {
		SegmentRun.Read(pattern, ref index, c => c == 'q' || c == 'Q');
		return QuarterSegmentKind.DigitExcludingLeadingZero;
	}

	public static void Render(QuarterSegmentKind kind, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		if (kind != QuarterSegmentKind.DigitExcludingLeadingZero)
			throw new InvalidOperationException($"Invalid segment kind: [{kind}]");

		// Months 1 to 3 give quarter 1, and so on: July gives (7 - 1) / 3 + 1 = 3.
		builder.Append((dateTime.Value.Month - 1) / 3 + 1);
	}
}
