/*
 * Record for a square collision zone at one end of a cagr line, tagged with that line's auxiliary
 * and whether it is the start end; IsSame requires the same auxiliary instance and full record
 * equality.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed record CagrEndColliderMapElement(Rectangle Bounds, ICagrAuxiliary Auxiliary, bool IsStart)
    : ICollidablePlotElement
{
    public Rectangle BoundingBox => Bounds;

    public IEnumerable<Rectangle> Primitives => GetPrimitives();

    public bool IsSame(ICollidablePlotElement other)
    {
        return other is CagrEndColliderMapElement o && Auxiliary == o.Auxiliary && o == this;
    }

    private IEnumerable<Rectangle> GetPrimitives()
    {
        yield return BoundingBox;
    }
}
