/*
 * Contract for drawable items: z-order, attached data, a hash contribution and drawing bounds.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Elements
{
    public interface IRenderArtifact
    {
        object? Data { get; }
        int ZOrder { get; }

        void BuildHash(ArtifactHashBuilder builder);

        Rectangle GetDrawBounds();
    }
}
