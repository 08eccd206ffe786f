/*
 * Most-recent-first list of at most ten colors, filled through Push.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming.Colors
{
    public class RecentColorCollection : IRecentColorCollection
    {
        private readonly List<Color> _colors = [];

        public int Count => _colors.Count;

        public Color this[int index] => _colors[index];

        public void Push(Color color)
        {
            // Removing an equal color first means re-pushing it moves it to the front rather than
            // duplicating it; an eleventh distinct color drops the oldest.
            _colors.Remove(color);
            _colors.Insert(0, color);
            if (_colors.Count > 10)
            {
                _colors.RemoveAt(_colors.Count - 1);
            }
        }
    }
}
