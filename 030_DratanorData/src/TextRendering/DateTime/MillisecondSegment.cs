using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// A '.' followed by one to three '0' gives that many digits of the second's fraction, after the
/// culture's decimal separator. A '.' without a '0' is no segment.
/// </summary>
public static class MillisecondSegment {

	public static MillisecondSegmentKind Parse(ReadOnlySpan<char> pattern, ref int index) {
		var count = 0;
		while (count < 3 && index + count + 1 < pattern.Length && pattern[index + count + 1] == '0')
			count++;

		// Leaves index on the last '0' read, or on the '.' when there is none.
		index += count;
		return (MillisecondSegmentKind) count;
	}

	public static void Render(MillisecondSegmentKind kind, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		var milliseconds = dateTime.Value.Millisecond;
		builder.Append(culture.NumberFormat.NumberDecimalSeparator);

		switch (kind) {
			case MillisecondSegmentKind.OneDecimal:
				builder.Append((milliseconds / 100).ToString("0"));
				break;

			case MillisecondSegmentKind.TwoDecimals:
				builder.Append((milliseconds / 10).ToString("00"));
				break;

			case MillisecondSegmentKind.ThreeDecimals:
				builder.Append(milliseconds.ToString("000"));
				break;

			default:
				throw new InvalidOperationException($"Invalid segment kind: [{kind}]");
		}
	}
}
