using System;

namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// Reads a run of one pattern character, the way each date segment starts.
/// </summary>
internal static class SegmentRun {

	/// <summary>
	/// Counts the characters from index on that the predicate accepts, and leaves index on the last
	/// of them, so the caller's loop steps past the run.
	/// </summary>
	public static int Read(ReadOnlySpan<char> pattern, ref int index, Func<char, bool> belongs) {
		var endIndex = index + 1;
		for (; pattern.Length > endIndex && belongs(pattern[endIndex]); endIndex++) {
		}

		var count = endIndex - index;
		index = endIndex - 1;
		return count;
	}
}
