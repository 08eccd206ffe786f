using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    /// <summary>
    /// What the template list needs of a presentation file without opening it in PowerPoint: the
    /// checksum of the file it was read from, the version of this data, the author, and each
    /// slide's index and title. It is cached beside the file as JSON.
    /// </summary>
    public sealed class PresentationMetaData
    {
        public PresentationMetaData(string checksum, int version, string author, ImmutableArray<SlideMetaData> slides)
        {
            Checksum = checksum;
            Version = version;
            Author = author;
            Slides = slides;
        }

        public string Author { get; }

        public string Checksum { get; }

        public ImmutableArray<SlideMetaData> Slides { get; }

        public int Version { get; }
    }
}
