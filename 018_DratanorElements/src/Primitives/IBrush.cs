/*
 * A brush as seen here exposes only a background colour.
 */
using Grunt.Chromatics;

namespace Dratanor.Elements.Primitives
{
    public interface IBrush
    {
        Color BackgroundColor { get; }
    }
}
