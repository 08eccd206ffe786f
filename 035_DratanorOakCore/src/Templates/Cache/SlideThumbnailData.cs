using Dratanor.Library.Serializable.Immutability;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates.Cache;

/// <summary>
/// One slide's thumbnail: the slide's index in its presentation and the PNG bytes.
/// </summary>
public sealed class SlideThumbnailData
{
    public SlideThumbnailData(int index, ImmutableByteArray thumbnail)
    {
        Index = index;
        Thumbnail = thumbnail;
    }

    public int Index { get; }

    public ImmutableByteArray Thumbnail { get; }

    public sealed class Serializer : CompositeSerializer<SlideThumbnailData>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<int>(0, nameof(Index));
            RegisterMember<ImmutableByteArray>(1, nameof(Thumbnail));
        }
    }
}
