/*
 * Fixed custom palette of sixteen hex colors. Each instance parses them once and hands them to a
 * PowerPointCustomColorCollection, which serves the count and index lookups. The palette is built
 * from five groups of hex strings. ZalvaroColors sets the group order, not the order in which the
 * helper methods are declared. Count and the indexer pass straight through to the inner
 * collection, so the two always agree.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public sealed class PowerPointZalvaroColorCollection : ICustomColorCollection
{
    private readonly ICustomColorCollection _inner;

    public PowerPointZalvaroColorCollection()
    {
        // The spread materializes all sixteen parsed colors before the inner collection is built,
        // so later lookups never parse again.
        _inner = new PowerPointCustomColorCollection([.. ZalvaroColors()]);
    }

    public int Count => _inner.Count;

    public Color this[int index] => _inner[index];
    private static IEnumerable<string> ZalvaroBlackAndWhite()
    {
        yield return "#191919";   // Black
        yield return "#ffffff";   // White
    }

    private static IEnumerable<string> ZalvaroBlue()
    {
        yield return "#003F4A";   // Dark Blue
        yield return "#0191A5";   // Blue
        yield return "#7ACDDC";   // Light Blue
        yield return "#D2F5F9";   // Super Light Blue
    }

    private static IEnumerable<string> ZalvaroBrown()
    {
        yield return "#4F3B22";   // Dark Brown
        yield return "#957851";   // Brown
        yield return "#C7AA7F";   // Light Brown
        yield return "#F6E5C8";   // Super Light Brown
    }

    /// <summary>
    /// Indices follow this group order: red at 0-1, blue at 2-5, green at 6-9, black and white at
    /// 10-11, and brown at 12-15. Adding a color to an earlier group shifts every index after it.
    /// </summary>
    private static IEnumerable<Color> ZalvaroColors()
    {
        // Each hex string is turned into a Color by Color.FromString as the sequence is
        // enumerated, which happens once in the constructor.
        foreach (Color color in ZalvaroRed().Select(c=> Color.FromString(c)))
            yield return color;
        foreach (Color color in ZalvaroBlue().Select(c => Color.FromString(c)))
            yield return color;
        foreach (Color color in ZalvaroGreen().Select(c => Color.FromString(c)))
            yield return color;
        foreach (Color color in ZalvaroBlackAndWhite().Select(c => Color.FromString(c)))
            yield return color;
        foreach (Color color in ZalvaroBrown().Select(c => Color.FromString(c)))
            yield return color;
    }

    private static IEnumerable<string> ZalvaroGreen()
    {
        yield return "#2B412E";   // Dark Green
        yield return "#6AA072";   // Green
        yield return "#C6E7C1";   // Light Green
        yield return "#E8F3E1";   // Super Light Green
    }

    private static IEnumerable<string> ZalvaroRed()
    {
        yield return "#bf0900";   // Red
        yield return "#da291c";   // Super Red
    }
}
