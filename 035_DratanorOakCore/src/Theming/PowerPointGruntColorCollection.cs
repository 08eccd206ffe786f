/*
 * Builds a fixed 20-entry custom color collection from one standalone color, the nine Teal
 * entries, another standalone color and the nine Gray entries. All of them are parsed once at
 * construction into a PowerPointCustomColorCollection.
 */
using System.Collections.Immutable;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public sealed class PowerPointGruntColorCollection : ICustomColorCollection
{
    private readonly ICustomColorCollection _inner;

    public PowerPointGruntColorCollection()
    {
        _inner = new PowerPointCustomColorCollection(CustomColors().ToImmutableArray());
    }

    public int Count => _inner.Count;

    public Color this[int index] => _inner[index];

    /// <summary>
    /// Indexes 0 and 10 hold the standalone entries, Teal fills 1 to 9 and Gray fills 11 to 19.
    /// </summary>
    private static IEnumerable<Color> CustomColors()
    {
        // This string is also Teal's last entry, so index 0 and index 9 hold equal colors.
        yield return Color.FromString("#0A3C47");

        foreach (var color in Teal().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        // Likewise repeats Gray's last entry, so index 10 equals index 19.
        yield return Color.FromString("#1A202C");

        foreach (var color in Gray().Select(c => Color.FromString(c)))
        {
            yield return color;
        }
    }

    private static IEnumerable<string> Gray()
    {
        yield return "#F7FAFC";
        yield return "#EDF2F7";
        yield return "#E2E8F0";
        yield return "#CBD5E0";
        yield return "#A0AEC0";
        yield return "#718096";
        yield return "#4A5568";
        yield return "#2D3748";
        yield return "#1A202C";
    }

    private static IEnumerable<string> Teal()
    {
        yield return "#D7EDF2";
        yield return "#AEE8F4";
        yield return "#77D3E7";
        yield return "#53BAD0";
        yield return "#39A3BA";
        yield return "#2D8B9F";
        yield return "#1C7487";
        yield return "#0F5969";
        yield return "#0A3C47";
    }
}
