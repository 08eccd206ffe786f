/*
 * Shape used in arrangement: it has a centre, finds the edge point toward a target and tests
 * collision with a rectangle.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Primitives
{
    public interface IArrangeMapPrimitive
    {
        Point Center { get; }

        Point CalculateClosestPointOnEdgeFromCenterTo(Point point);

        bool CollidesWith(Rectangle rectangle);
    }
}
