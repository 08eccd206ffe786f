/*
 * Immutable artifact that places image bytes into a rectangle. The constructor rejects NaN or
 * infinite bounds. BuildHash identifies the image by the caller-supplied ImageHash bytes rather
 * than by ImageContent, and GetDrawBounds returns Bounds unchanged because there is no stroke to
 * allow for.
 */
using System;
using System.Buffers;
using Dratanor.Foundation.Collections;
using Dratanor.Library;
using Dratanor.Library.Collections.Sequence;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Immutability;

namespace Dratanor.Elements.Artifacts;

public sealed class ImageArtifact : IBoundedArtifact, IRenderArtifact
{
    private const byte c_typeIdentifier = 39;

    public ImageArtifact(
        Rectangle bounds,
        int zOrder,
        ImmutableByteArray imageContent,
        ImmutableByteArray imageHash,
        object? data = null)
    {
        if (Rectangle.IsNaN(bounds))
        {
            throw new ArgumentException("Cannot be NaN", nameof(bounds));
        }
        if (Rectangle.IsInfinity(bounds))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(bounds));
        }

        Bounds = bounds;
        ZOrder = zOrder;
        ImageContent = imageContent;
        ImageHash = imageHash;
        Data = data;
    }

    public Rectangle Bounds { get; }

    public object? Data { get; }

    public ImmutableByteArray ImageContent { get; }

    public ImmutableByteArray ImageHash { get; }

    public int ZOrder { get; }

    public void BuildHash(ArtifactHashBuilder builder)
    {
        builder.Write(c_typeIdentifier);
        builder.Write(Bounds);
        // Only the hash bytes are written, so two artifacts with equal ImageHash and Bounds hash
        // alike even if their ImageContent differs. The caller must keep ImageHash consistent with
        // ImageContent.
        builder.Write(ImageHash.AsSpan());
    }

    public Rectangle GetDrawBounds()
    {
        return Bounds;
    }
}
