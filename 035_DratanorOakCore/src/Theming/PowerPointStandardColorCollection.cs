/*
 * Read-only palette of ten standard colors. Each instance builds it once from a fixed RGB list and
 * serves it by index.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public sealed class PowerPointStandardColorCollection : IStandardColorCollection
{
    private readonly ImmutableArray<Color> _colors;

    public PowerPointStandardColorCollection()
    {
        // The spread runs the iterator once into an immutable array, so later lookups never re-run
        // GenerateColors.
        _colors = [.. GenerateColors()];
    }

    public int Count => _colors.Length;

    /// <summary>
    /// Valid indices are 0 to Count - 1 (0 to 9); any other index throws from the array.
    /// </summary>
    public Color this[int index] => _colors[index];

    private static IEnumerable<Color> GenerateColors()
    {
        // The order of these yields sets each color's index, so reordering them changes what a
        // given index returns.
        yield return Color.FromRgb(192, 0, 0);
        yield return Color.FromRgb(255, 0, 0);
        yield return Color.FromRgb(255, 192, 0);
        yield return Color.FromRgb(255, 255, 0);
        yield return Color.FromRgb(146, 208, 80);
        yield return Color.FromRgb(0, 176, 80);
        yield return Color.FromRgb(0, 176, 240);
        yield return Color.FromRgb(0, 112, 192);
        yield return Color.FromRgb(0, 32, 96);
        yield return Color.FromRgb(112, 48, 160);
    }
}
