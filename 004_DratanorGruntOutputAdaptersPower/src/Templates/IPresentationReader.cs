using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    /// <summary>
    /// Reads slide titles from PowerPoint presentations.
    /// </summary>
    public interface IPresentationReader
    {
        /// <summary>
        /// Pairs each slide id with its title. Unlike the other readers, this takes a plain string
        /// path and runs synchronously.
        /// </summary>
        ImmutableArray<(int slideId, string slideTitle)> GetSlideTitles(string filePath);
    }
}
