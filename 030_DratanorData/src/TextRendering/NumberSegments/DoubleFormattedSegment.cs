/*
 * Two immutable records: a char buffer with length, sign and point, and two separator strings.
 */
using System.Runtime.CompilerServices;

namespace Dratanor.Data.TextRendering.NumberSegments {
    /// <summary>
    /// Record equality compares Buffer by reference, not by its chars.
    /// </summary>
    internal sealed record GrisuInfo(char[] Buffer, int Length, bool Sign, int Point);

    public sealed record LocalizationInfo(string DecimalSeparator, string GroupSeparator);
}
