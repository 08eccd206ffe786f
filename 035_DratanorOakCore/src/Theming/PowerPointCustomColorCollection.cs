/*
 * Exposes a fixed immutable array of colors as a custom color collection; lookups go straight to
 * the array, which throws for an out-of-range index.
 */
using System.Collections.Immutable;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public sealed class PowerPointCustomColorCollection : ICustomColorCollection
{
    private readonly ImmutableArray<Color> _colors;

    public PowerPointCustomColorCollection(ImmutableArray<Color> colors)
    {
        _colors = colors;
    }

    public int Count => _colors.Length;

    public Color this[int index] => _colors[index];
}
