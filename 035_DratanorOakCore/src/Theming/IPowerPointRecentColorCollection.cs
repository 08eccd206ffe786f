/*
 * Color collection offering Count, an integer indexer, and Push for adding a Color.
 */
using Grunt.Chromatics;
using System;

namespace Dratanor.Oak.Core.Theming
{
    public interface IPowerPointRecentColorCollection : IColorCollection
    {
        Int32 Count { get; }
        Color this[Int32 index] { get; }
        void Push(Color color);
    }

}
