/*
 * Reads a run of 'y' or 'Y' into a year kind and writes a date's year as two or four digits: Parse
 * runs while the pattern is scanned, Render while a date is formatted.
 */
using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// "y" and "yy" give the year in two digits, three or more 'y' in four.
/// </summary>
public static class YearSegment {

	public static YearSegmentKind Parse(ReadOnlySpan<char> pattern, ref int index) {
		var count = SegmentRun.Read(pattern, ref index, c => c == 'y' || c == 'Y');
		return count <= 2 ? YearSegmentKind.TwoDigit : YearSegmentKind.FourDigit;
	}

	public static void Render(YearSegmentKind kind, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		switch (kind) {
			case YearSegmentKind.TwoDigit:
				// The remainder keeps the last two digits and "00" puts back a lost zero, so 2024
				// writes "24" and 2005 writes "05".
				builder.Append((dateTime.Value.Year % 100).ToString("00"));
				break;

			case YearSegmentKind.FourDigit:
				// Years below 1000 are zero-padded, so 987 writes "0987".
				builder.Append(dateTime.Value.Year.ToString("0000"));
				break;

			default:
				throw new InvalidOperationException($"Invalid segment kind: [{kind}]");
		}
	}
}
