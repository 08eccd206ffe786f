/*
 * An element that can take part in collision tests: a bounding box, finer rectangle primitives and
 * an identity check.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public interface ICollidablePlotElement
{
    Rectangle BoundingBox { get; }

    IEnumerable<Rectangle> Primitives { get; }

    bool IsSame(ICollidablePlotElement other);
}
