/*
 * Color collection with a Count and an integer indexer returning Color values.
 */
using Grunt.Chromatics;
using System;

namespace Dratanor.Oak.Core.Theming
{
    public interface IPowerPointCustomColorCollection : IColorCollection
    {
        Int32 Count { get; }
        Color this[Int32 index] { get; }
    }

}
