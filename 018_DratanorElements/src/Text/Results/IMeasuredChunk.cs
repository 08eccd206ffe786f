/*
 * Base contract for measured text pieces, exposing only their style.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Text.Results
{
    public interface IMeasuredChunk
    {
        ChunkStyle Style { get; }
    }
}
