/*
 * Contract for a path artifact that exposes its geometry, placement point, scale, fill, stroke and
 * z-order for drawing.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Artifacts
{
    public interface IMultiPathArtifact
    {
        IBrush Fill { get; }

        IPathGeometry Path { get; }
        Point Point { get; }
        double Scale { get; }
        Pen Stroke { get; }
        int ZOrder { get; }
    }
}
