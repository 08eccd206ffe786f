/*
 * A collidable element that has its own bounds and can render itself into artifacts for a given
 * offset and clip rectangle.
 */
using Dratanor.Elements;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IRenderableMapElement : ICollidablePlotElement
{
    Rectangle Bounds { get; }

    IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds);
}
