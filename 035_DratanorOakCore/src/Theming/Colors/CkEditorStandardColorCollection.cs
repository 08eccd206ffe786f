/*
 * Supplies a fixed, indexable palette of ten standard colors. It builds them once in the
 * constructor from an iterator and stores them in an immutable array.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming.Colors;

public sealed class CkEditorStandardColorCollection : IStandardColorCollection
{
    private readonly ImmutableArray<Color> _colors;
    public CkEditorStandardColorCollection()
    {
        // Building the array once lets the indexer and Count read stable data instead of rerunning
        // the iterator.
        _colors = GenerateColors().ToImmutableArray();
    }
    public int Count => _colors.Length;

    /// <summary>
    /// An index outside 0 to Count-1 throws, because ImmutableArray checks bounds.
    /// </summary>
    public Color this[int index] => _colors[index];

    private static IEnumerable<Color> GenerateColors()
    {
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
