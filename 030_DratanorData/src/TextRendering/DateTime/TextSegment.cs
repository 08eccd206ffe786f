using System;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// Literal text: a double-quoted string, a character escaped with '\', or any other single
/// character that starts no segment.
/// </summary>
public static class TextSegment {

	public static PatternSegment Parse(ReadOnlySpan<char> pattern, ref int index) {
		switch (pattern[index]) {
			case '"': {
					var end = pattern.Slice(index + 1).IndexOf('"');
					if (end < 0)
						throw new InvalidOperationException($"Unmatched quote starting at index = {index} in pattern: '{pattern.ToString()}'");

					var text = pattern.Slice(index + 1, end).ToString();
					// Leaves index on the closing quote.
					index += end + 1;
					return new PatternSegment(text);
				}

			case '\\' when index + 1 < pattern.Length:
				index++;
				return new PatternSegment(pattern[index].ToString());

			default:
				return new PatternSegment(pattern[index].ToString());
		}
	}

	public static void Render(PatternSegment segment, DateTimeInvariant dateTime, CultureInfo culture, StringBuilder builder) {
		builder.Append(segment.Text);
	}
}
