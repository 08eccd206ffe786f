/*
 * Resource item that holds an image's encoded bytes, a display name and the size of its first
 * decoded frame. The factory methods read a file or stream fully into memory, let a
 * caller-supplied function derive the key from those bytes, and decode the first frame with WPF
 * imaging to get the width and height. IsDataEqual compares keys only, so two images with the same
 * key count as equal even if their names differ. The serializer moves raw bytes from an older
 * member into the current content member.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Resources.ResourceItems;

public class ImageResource : IImageResource
{
    public ImageResource(ResourceItemKey key, string name, double originalImageWidth, double originalImageHeight, ImmutableByteArray content)
    {
        Key = key;
        // Only the name is null-checked; a null or empty key is accepted as given.
        Name = name ?? throw new ArgumentNullException(nameof(name));
        OriginalImageWidth = originalImageWidth;
        OriginalImageHeight = originalImageHeight;
        Content = content;
    }

    public ImmutableByteArray Content { get; }

    public ResourceItemKey Key { get; }

    public string Name { get; }

    public double OriginalImageHeight { get; }

    public double OriginalImageWidth { get; }

    public bool IsDataEqual(IResourceItem? other)
    {
        if (other == null)
            return false;
        if (ReferenceEquals(other, this))
            return true;
        if (other is not ImageResource that)
            return false;
        // Name, size and content are ignored; matching keys are enough.
        return Key == that.Key;
    }

    public override string ToString()
    {
        return $"{Name}, Key: {Key}";
    }

    public static ImageResource Empty { get; } = new(ResourceItemKey.Empty, "None", 0, 0, 
        ImmutableByteArray.Empty);

    /// <summary>
    /// Reads an image file under its file name; the key is made from the file's bytes.
    /// </summary>
    public static ImageResource FromFile(string filePath, Func<ImmutableByteArray, ResourceItemKey> keyGenerator)
    {
        // The file stream closes after FromStream returns, which is fine because FromStream has
        // already copied every byte into memory.
        using var stream = File.OpenRead(filePath);
        return FromStream(Path.GetFileName(filePath), stream, keyGenerator);
    }

    /// <summary>
    /// Identical file contents give identical keys, so loading the same image twice yields items
    /// that IsDataEqual treats as equal.
    /// </summary>
    public static ImageResource FromFileWithContentHashAsKey(string filePath) =>
        FromFile(filePath, ResourceItemKey.CreateFromContent);

    /// <summary>
    /// The original size is the decoded image's size in device-independent units.
    /// </summary>
    public static ImageResource FromStream(string name, Stream stream, Func<ImmutableByteArray, ResourceItemKey> keyGenerator)
    {
        using var memory = new MemoryStream();
        // Copies from the stream's current position to its end, so a caller that has already read
        // part of the stream loses that part.
        stream.CopyTo(memory);
        var content = ImmutableByteArray.Create(memory.ToArray());
        // CopyTo leaves the position at the end, and without this rewind the decoder would find no
        // data.
        memory.Position = 0;
        // OnLoad decodes immediately, so the frame stays usable after the memory stream is
        // disposed at the end of this method; multi-frame images only report the size of their
        // first frame.
        var frame = BitmapDecoder.Create(memory, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
        return new ImageResource(keyGenerator(content), name, frame.Width, frame.Height, content);
    }

    public sealed class Serializer : CompositeSerializer<ImageResource>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<ResourceItemKey>(0, nameof(Key));
            RegisterMigration<byte[]>(1);
            RegisterMember<string>(2, nameof(Name));
            RegisterMember<double>(3, nameof(OriginalImageWidth));
            RegisterMember<double>(4, nameof(OriginalImageHeight));
            RegisterMember<ImmutableByteArray>(5, nameof(Content));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Converts only when the legacy byte array is present and no current content was
            // stored.
            if (!message.IsExplicitlySet(1) || message.IsExplicitlySet(5))
                return;

            var content = ImmutableByteArray.Create(message.GetMemberValue<byte[]>(1));
            message.OverwriteValue(5, content);
        }
    }
}
