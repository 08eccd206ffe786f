using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// "h" gives the hour unpadded, "hh" or more padded; on a 12-hour clock when the pattern holds an
/// AM/PM marker anywhere, on a 24-hour clock otherwise.
/// </summary>
public static class HourSegment {

	public static HourResult Parse(ReadOnlySpan<char> pattern, ref int index) {
		var count = SegmentRun.Read(pattern, ref index, c => c == 'h' || c == 'H');
		var kind = count == 1 ? HourSegmentKind.DigitExcludingLeadingZero : HourSegmentKind.DigitIncludingLeadingZero;

		return new HourResult(kind, AmPmSegment.ContainsIdentifier(pattern));
	}

	public static void Render(HourResult result, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		var hour = dateTime.Value.Hour;
		// Noon and midnight read 12 on a 12-hour clock.
		if (result.IsAmPm)
			hour = hour % 12 == 0 ? 12 : hour % 12;

		switch (result.Kind) {
			case HourSegmentKind.DigitExcludingLeadingZero:
				builder.Append(hour.ToString("#0"));
				break;

			case HourSegmentKind.DigitIncludingLeadingZero:
				builder.Append(hour.ToString("00"));
				break;

			default:
				throw new InvalidOperationException($"Invalid segment kind: [{result.Kind}]");
		}
	}
}
