/*
 * Color collection exposing only Count and an integer indexer over Color values.
 */
using Grunt.Chromatics;
using System;

namespace Dratanor.Oak.Core.Theming
{
    public interface IPowerPointStandardColorCollection : IColorCollection
    {
        Int32 Count { get; }
        Color this[Int32 index] { get; }
    }

}
