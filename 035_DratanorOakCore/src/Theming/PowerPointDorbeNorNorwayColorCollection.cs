/*
 * Builds a fixed custom color collection of 55 entries from hex strings. The strings are parsed
 * once in the constructor through Color.FromString and held in a PowerPointCustomColorCollection,
 * which serves Count and the indexer. CustomColors concatenates the named groups in a set order
 * and pads with Filler entries, so each color's index depends on the size and order of every group
 * before it.
 */
using System.Collections.Immutable;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public sealed class PowerPointDorbeNorNorwayColorCollection : ICustomColorCollection
{
    private readonly ICustomColorCollection _inner;

    public PowerPointDorbeNorNorwayColorCollection()
    {
        // ToImmutableArray runs the whole CustomColors iterator during construction, so every
        // string is parsed once and later lookups only read the array.
        _inner = new PowerPointCustomColorCollection(CustomColors().ToImmutableArray());
    }

    public int Count => _inner.Count;

    public Color this[int index] => _inner[index];

    private static IEnumerable<string> BlackAndWhite()
    {
        yield return "#111111";
        yield return "#2d2d2d";
        yield return "#464646";
        yield return "#7d7d7d";
        yield return "#dedede";
    }

    private static IEnumerable<string> Blue()
    {
        yield return "#003dab";
        yield return "#0060d7";
        yield return "#0089eb";
        yield return "#4dacf1";
        yield return "#b3dcf9";
    }

    /// <summary>
    /// The order sets the indexes. Primary fills 0 to 4 and BlackAndWhite fills 5 to 9. Yellow (4),
    /// three fillers and Status (3) fill 10 to 19. Orange (4), two fillers and Rose (4) fill 20 to
    /// 29. Tangerine (4), two fillers and Red (4) fill 30 to 39. Purple and Green fill 40 to 49,
    /// and Blue fills 50 to 54. Changing any group's length shifts every later index.
    /// </summary>
    private static IEnumerable<Color> CustomColors()
    {
        foreach (var color in Primary().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in BlackAndWhite().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Yellow().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        // Three fillers bring Yellow plus Status to exactly ten entries, ending that block at
        // index 19.
        foreach (var color in Filler(3).Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Status().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Orange().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        // Two fillers complete the ten entries of Orange and Rose.
        foreach (var color in Filler(2).Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Rose().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Tangerine().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        // Two fillers complete the ten entries of Tangerine and Red.
        foreach (var color in Filler(2).Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Red().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Purple().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Green().Select(c => Color.FromString(c)))
        {
            yield return color;
        }

        foreach (var color in Blue().Select(c => Color.FromString(c)))
        {
            yield return color;
        }
    }

    /// <summary>
    /// Yields the same hex string count times; a count of zero or less yields nothing.
    /// </summary>
    private static IEnumerable<string> Filler(int count)
    {
        for (var i = 0; i < count; i++)
        {
            yield return "#ffffff";
        }
    }

    private static IEnumerable<string> Green()
    {
        yield return "#175c2c";
        yield return "#2c8646";
        yield return "#4eb523";
        yield return "#86db4f";
        yield return "#c4fc9f";
    }

    private static IEnumerable<string> Orange()
    {
        yield return "#571f01";
        yield return "#933401";
        yield return "#fd6412";
        yield return "#feb791";
    }

    private static IEnumerable<string> Primary()
    {
        yield return "#ffb600";
        yield return "#eb8c00";
        yield return "#d04a02";
        yield return "#d93954";
        yield return "#e0301e";
    }

    private static IEnumerable<string> Purple()
    {
        yield return "#4b06b2";
        yield return "#6a1ce2";
        yield return "#9013fe";
        yield return "#b15afe";
        yield return "#deb8ff";
    }

    private static IEnumerable<string> Red()
    {
        yield return "#741910";
        yield return "#aa2417";
        yield return "#e86153";
        yield return "#f7c8c4";
    }

    private static IEnumerable<string> Rose()
    {
        yield return "#6e2a35";
        yield return "#a43e50";
        yield return "#e27588";
        yield return "#f1bac3";
    }

    /// <summary>
    /// Status repeats strings found elsewhere: its second entry matches Primary's last entry, and
    /// its third matches Primary's first.
    /// </summary>
    private static IEnumerable<string> Status()
    {
        yield return "#175d2d";
        yield return "#e0301e";
        yield return "#ffb600";
    }

    private static IEnumerable<string> Tangerine()
    {
        yield return "#714300";
        yield return "#ae6800";
        yield return "#ffa929";
        yield return "#ffdca9";
    }

    private static IEnumerable<string> Yellow()
    {
        yield return "#855f00";
        yield return "#c28a00";
        yield return "#ffc83d";
        yield return "#ffecbd";
    }
}
