using Dratanor.Elements.Extensions;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Represents a primitive geometric shape defined by a center 
///     and a radius, with utility methods for collision detection and 
///     boundary calculations.
/// </summary>
public record CirclePrimitive(Circle Shape) : IArrangeMapPrimitive
{
    public Point Center => Shape.Center;

    /// <summary>
    ///     Calculates the closest point on the edge of the shape from its center towards a given point.
    /// </summary>
    /// <param name="point">The target point outside or within the shape.</param>
    /// <returns>The closest point on the shape's boundary.</returns>
    public Point CalculateClosestPointOnEdgeFromCenterTo(Point point)
    {
        // A zero-radius circle has its whole edge at the center, so the center is returned without
        // working out a direction.
        if (Shape.Radius.IsCloseTo(0))
        {
            return Center;
        }

        var direction = (point - Center).Normalized();
        // Steps exactly one radius from the center toward the point, whether the point is inside
        // or outside. Example: center (0, 0), radius 2, point (10, 0) gives (2, 0).
        var closest = Shape.Center + (Shape.Radius * direction);
        return closest;
    }

    public static CirclePrimitive Create(Point center, double radius)
    {
        return new CirclePrimitive(new Circle(center, radius));
    }

    /// <summary>
    ///     Determines whether this circle intersects with a rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle to test against.</param>
    /// <returns>True if the circle overlaps the rectangle; otherwise false.</returns>
    public bool CollidesWith(Rectangle rectangle)
    {
        // Compares the squared distance between the center and its clamped position against the
        // squared radius, which avoids a square root. A distance equal to the radius counts as a
        // collision.
        var d = rectangle.ClampPointToBounds(Shape.Center) - Shape.Center;
        return d.LengthSquared() <= Shape.Radius * Shape.Radius;
    }
}
