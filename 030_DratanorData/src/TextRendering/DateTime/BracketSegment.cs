/*
 * Skips a bracketed literal, leaving the cursor on its closing ']'.
 */
using System;

namespace Dratanor.Data.TextRendering.DateTime;

public static class BracketSegment {

	internal static int FindClosingBracket(ReadOnlySpan<char> pattern, int startIndex) {
		for (var count = startIndex; count < pattern.Length; count++) {
			if (pattern[count] == ']')
				return count;
		}

		// The reported position is startIndex minus one, which is where the opening '[' is when
		// the call comes from Skip.
		throw new InvalidOperationException($"Unmatched bracket starting at index = {startIndex - 1} in pattern: '{pattern.ToString()}'");
	}
	public static void Skip(ReadOnlySpan<char> pattern, ref int index) {
		index = FindClosingBracket(pattern, index + 1);
	}
}
