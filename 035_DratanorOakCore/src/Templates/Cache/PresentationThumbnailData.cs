using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates.Cache;

/// <summary>
/// The slide thumbnails of a presentation file, with the checksum of the file they were made from
/// and the version of the thumbnail format, so that a cached copy can be told stale.
/// </summary>
public sealed class PresentationThumbnailData
{
    public PresentationThumbnailData(string checksum, int version, ImmutableArray<SlideThumbnailData> slides)
    {
        Checksum = checksum;
        Version = version;
        Slides = slides;
    }

    public string Checksum { get; }

    public ImmutableArray<SlideThumbnailData> Slides { get; }

    public int Version { get; }

    public sealed class Serializer : CompositeSerializer<PresentationThumbnailData>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Checksum));
            RegisterMember<int>(1, nameof(Version));
            RegisterMember<ImmutableArray<SlideThumbnailData>>(2, nameof(Slides));
        }
    }
}
