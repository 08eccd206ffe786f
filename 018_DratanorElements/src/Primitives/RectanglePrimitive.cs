using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Represents a primitive geometric shape defined by a center
///     and width/height dimensions, with utility methods for collision detection
///     and boundary calculations.
/// </summary>
public record RectanglePrimitive(Rectangle Shape) : IArrangeMapPrimitive
{
    public Point Center => Shape.Center;

    /// <summary>
    ///     Calculates the closest point on the edge of the shape from its center towards a given point.
    /// </summary>
    /// <param name="point">The target point outside or within the shape.</param>
    /// <returns>The closest point on the shape's boundary.</returns>
    public Point CalculateClosestPointOnEdgeFromCenterTo(Point point)
    {
        // Only the direction from the center is used, so any point along the same ray gives the
        // same edge point.
        var direction = (point - Center)
                       .Normalized();
        // Calculate the required distance to reach either the left/right or top/bottom edge 

        var horAdjustedDistance = (Shape.Width / 2 * Math.Sign(direction.X));
        // Both half-extents take the sign of the direction. Math.Sign gives 0 for a zero
        // component.
        var verAdjustedDistance = (Shape.Height / 2 * Math.Sign(direction.Y));

        // Handle potential horizontal center alignment
        if (direction.X.IsCloseTo(0))
        {
            // For a vertical direction, scaling the unit vector by half the height reaches the top
            // or bottom edge.
            var vertical = direction * Math.Abs(verAdjustedDistance);
            return Shape.Center + vertical;
        }

        // Handle potential vertical center alignment
        if (direction.Y.IsCloseTo(0))
        {
            var horizontal = direction * Math.Abs(horAdjustedDistance);
            return Shape.Center + horizontal;
        }

        // Otherwise the ray is extended to a side edge and to a top or bottom edge, and the
        // shorter vector is the edge it meets first. Example: for a 4 by 2 rectangle toward (1,
        // 1), the side hit is (2, 2) and the top hit is (1, 1), so (1, 1) wins.
        var x = horAdjustedDistance / direction.X;
        var horVec = new Vector(horAdjustedDistance, direction.Y * x);

        var y = verAdjustedDistance / direction.Y;
        var verVec = new Vector(direction.X * y, verAdjustedDistance);

        return Shape.Center + (horVec.LengthSquared() <= verVec.LengthSquared() ? horVec : verVec);
    }

    /// <summary>
    ///     Determines whether the shape intersects with another rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle to test against.</param>
    /// <returns>True if the shapes overlap; otherwise false.</returns>
    public bool CollidesWith(Rectangle rectangle)
    {
        return Shape.CollidesWith(rectangle);
    }
}
