/*
 * Five sealed records carry measured line pieces; only SkipChunk and BoxChunk also implement
 * IContentChunk, which lets SegmentAccumulator merge runs of adjacent ones into one segment.
 */
#region


#endregion

namespace Dratanor.Elements.Text.Results;

public sealed record SoftLineBreakChunk(ContentChunk Chunk, ChunkStyle Style) : IMeasuredChunk;

public sealed record SkipChunk(ContentChunk Chunk, ChunkStyle Style) : IContentChunk, IMeasuredChunk;

public sealed record BoxChunk(ContentChunk Chunk, ChunkStyle Style) : IContentChunk, IMeasuredChunk;

public sealed record BulletChunk(string Bullet, double Width, ChunkStyle Style, bool IsActive) : IMeasuredChunk;

public sealed record EllipsisChunk(string Character, ChunkStyle Style) : IMeasuredChunk;
