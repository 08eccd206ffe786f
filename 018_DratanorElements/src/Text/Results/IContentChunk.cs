/*
 * Measured chunk that also carries the underlying content chunk.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Text.Results
{
    public interface IContentChunk : IMeasuredChunk
    {
        ContentChunk Chunk { get; }
    }
}
