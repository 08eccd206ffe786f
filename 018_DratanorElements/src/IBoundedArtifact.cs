/*
 * Render artifact that also exposes the rectangle it was laid out in.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Elements
{
    public interface IBoundedArtifact : IRenderArtifact
    {
        Rectangle Bounds { get; }
    }
}
