/*
 * Recent-color collection that is always empty: Count is zero, reading any index throws
 * NotSupportedException, and Push discards the color.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming
{
    using System;

    using Dratanor.Oak.Core.Theming;

    using Color = global::Grunt.Chromatics.Color;

    public sealed class EmptyRecentColorCollection : IPowerPointRecentColorCollection
    {
        public int Count
        {
            get { return 0; }
        }

        public Color this[int index]
        {
            get { throw new NotSupportedException(); }
        }

        public void Push(Color color)
        {
        }
    }
}
