/*
 * Read-only view over a color array fixed at construction; Count and the indexer read the array
 * directly, so an out-of-range index throws.
 */
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Theming.Colors
{
    public sealed class CkEditorCustomColorCollection : ICustomColorCollection
    {
        private readonly ImmutableArray<Color> _colors;

        public CkEditorCustomColorCollection(ImmutableArray<Color> colors)
        {
            _colors = colors;
        }

        public int Count => _colors.Length;

        public Color this[int index] => _colors[index];
    }
}
