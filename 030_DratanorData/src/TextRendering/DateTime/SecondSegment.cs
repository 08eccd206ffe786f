/*
 * Reads a run of 's' or 'S' from a date pattern into a seconds kind, then writes a date's seconds
 * in that kind: Parse runs while the pattern is scanned, Render while a date is formatted.
 */
using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// "s" gives the seconds unpadded, "ss" or more padded.
/// </summary>
public static class SecondSegment {

	public static SecondSegmentKind Parse(ReadOnlySpan<char> pattern, ref int index) {
		// A single letter gives the unpadded kind; every other count gives the padded one.
		var count = SegmentRun.Read(pattern, ref index, c => c == 's' || c == 'S');
		return count == 1 ? SecondSegmentKind.DigitExcludingLeadingZero : SecondSegmentKind.DigitIncludingLeadingZero;
	}

	public static void Render(SecondSegmentKind kind, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		switch (kind) {
			case SecondSegmentKind.DigitExcludingLeadingZero:
				// "#0" keeps at least one digit, so second 7 writes "7" and 42 writes "42".
				builder.Append(dateTime.Value.Second.ToString("#0"));
				break;

			case SecondSegmentKind.DigitIncludingLeadingZero:
				// Second 7 writes "07".
				builder.Append(dateTime.Value.Second.ToString("00"));
				break;

			default:
				throw new InvalidOperationException($"Invalid segment kind: [{kind}]");
		}
	}
}
