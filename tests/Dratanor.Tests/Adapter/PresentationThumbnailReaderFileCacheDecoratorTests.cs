/*
 * Tests the file caches that keep thumbnail and metadata results in files beside a deck, each
 * wrapping an inner reader. A deck file is written to a temporary folder and a truncated cache
 * file is placed next to it. The inner reader is faked to return fresh data whose checksum matches
 * the deck. The first read must return the inner reader's own object; the second read compares
 * values only.
 */
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Templates;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Templates.Cache;
using Dratanor.Serialization;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The template caches beside a deck: a cache file left broken by an interrupted write is read
/// afresh from the deck and written again.
/// </summary>
public sealed class PresentationThumbnailReaderFileCacheDecoratorTests : IDisposable
{
    /// <summary>
    /// xUnit builds one instance per fact, so each test gets its own temporary folder, and Dispose
    /// deletes it with everything in it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// Hands the serialization service the type model in which the thumbnail test registers its
    /// serializers.
    /// </summary>
    private sealed class Provider(TypeModel model) : ITypeModelProvider
    {
        public TypeModel Model { get; } = model;
    }

    private string Deck()
    {
        var deck = Path.Combine(_folder, "Deck.pptx");
        File.WriteAllText(deck, "deck");
        return deck;
    }

    /// <summary>
    /// Every path resolves to the deck, so the decorators compute its checksum and place their
    /// cache files beside it.
    /// </summary>
    private static IFileService Locating(string deck) =>
        FakeHost.Create<IFileService>(("GetLocalFilePath", new Func<IFilePath, string>(_ => deck)));

    [Fact]
    public async Task A_broken_thumbnail_cache_file_is_read_afresh()
    {
        var deck = Deck();
        // An element cut off before its end, so parsing the cache fails.
        File.WriteAllText(deck + ".thumbnails", "<Presentation");
        // The checksum is taken from the real deck file, so the fresh data matches the deck it
        // describes.
        var fresh = new PresentationThumbnailData(new FileSystem().GenerateChecksum(deck), 1, ImmutableArray<SlideThumbnailData>.Empty);
        var inner = FakeHost.Create<IPresentationThumbnailReader>(("ReadThumbnails", new Func<IFilePath, Task<PresentationThumbnailData>>(_ => Task.FromResult(fresh))));
        var model = new TypeModel();
        // Both serializers are registered because the thumbnail data holds an array of slide
        // thumbnail data.
        model.Register<PresentationThumbnailData.Serializer>();
        model.Register<SlideThumbnailData.Serializer>();
        var cache = new PresentationThumbnailReaderFileCacheDecorator(inner, new SerializationService(new Provider(model)), new FileSystem(), Locating(deck));

        Assert.Same(fresh, await cache.ReadThumbnails(new AbsoluteFilePath(deck)));
        // Only values are compared on the second read, because data read back from a file is a new
        // object.
        Assert.Equal(fresh.Checksum, (await cache.ReadThumbnails(new AbsoluteFilePath(deck))).Checksum);
    }

    [Fact]
    public async Task A_broken_metadata_cache_file_is_read_afresh()
    {
        var deck = Deck();
        // JSON cut off after its first property name.
        File.WriteAllText(deck + ".meta", "{\"Checksum\":");
        var fresh = new PresentationMetaData(new FileSystem().GenerateChecksum(deck), 1, "Ann", ImmutableArray<SlideMetaData>.Empty);
        var inner = FakeHost.Create<IPresentationMetaDataReader>(("ReadMetaData", new Func<IFilePath, Task<PresentationMetaData>>(_ => Task.FromResult(fresh))));
        var cache = new PresentationMetaDataReaderFileCacheDecorator(inner, new FileSystem(), Locating(deck));

        Assert.Same(fresh, await cache.ReadMetaData(new AbsoluteFilePath(deck)));
        // The author, a field only the metadata carries, survives the second read.
        Assert.Equal("Ann", (await cache.ReadMetaData(new AbsoluteFilePath(deck))).Author);
    }
}
