/*
 * A collection of collidable plot elements that is built up while a plot is arranged. It stores a
 * clipping location per value axis and offers add, remove, merge and replace operations, collision
 * queries by rectangle or point pair, bounding-box calculation, and normal and debug rendering.
 * The operations that change the map return an IPlotArrangeMap, and the default Replace chains
 * Remove then Add on those returned maps, so callers keep the returned map.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotArrangeMap : IEnumerable<ICollidablePlotElement>
{
    ImmutableDictionary<ValueAxisKey, ClippingLocation> AxisClipping { get; }

    IPlotArrangeMap Add(ICollidablePlotElement element);

    IPlotArrangeMap AddRange(IEnumerable<ICollidablePlotElement> elements);

    /// <summary>
    /// Normalises the two points into min and max corners, so the query works whichever point is
    /// larger. For example, start (5, 2) and end (1, 8) give a rectangle from (1, 2) to (5, 8),
    /// which is passed with the filter to the rectangle overload.
    /// </summary>
    IEnumerable<ICollidablePlotElement> BoundingBoxCollisions(Point startPoint, Point endPoint,
        Func<ICollidablePlotElement, bool>? filter = default)
    {
        ArgumentNullException.ThrowIfNull(startPoint);
        ArgumentNullException.ThrowIfNull(endPoint);

        var start = new Point(double.Min(startPoint.X, endPoint.X), double.Min(startPoint.Y, endPoint.Y));
        var end = new Point(double.Max(startPoint.X, endPoint.X), double.Max(startPoint.Y, endPoint.Y));

        return BoundingBoxCollisions(new Rectangle(start, end), filter);
    }

    IEnumerable<ICollidablePlotElement> BoundingBoxCollisions(Rectangle rectangle,
        Func<ICollidablePlotElement, bool>? filter = default);

    Rectangle CalculateBoundingBox() => CalculateBoundingBox(filter: default);

    Rectangle CalculateBoundingBox(Func<ICollidablePlotElement, bool>? filter);

    /// <summary>
    /// Uses the same corner normalisation as BoundingBoxCollisions, but returns the CollisionHit
    /// results of the rectangle overload instead of elements.
    /// </summary>
    IEnumerable<CollisionHit> Collisions(Point startPoint, Point endPoint,
        Func<ICollidablePlotElement, bool>? filter = default)
    {
        ArgumentNullException.ThrowIfNull(startPoint);
        ArgumentNullException.ThrowIfNull(endPoint);

        var start = new Point(double.Min(startPoint.X, endPoint.X), double.Min(startPoint.Y, endPoint.Y));
        var end = new Point(double.Max(startPoint.X, endPoint.X), double.Max(startPoint.Y, endPoint.Y));

        return Collisions(new Rectangle(start, end), filter);
    }

    IEnumerable<CollisionHit> Collisions(Rectangle rectangle, Func<ICollidablePlotElement, bool>? filter = default);

    IEnumerable<IRenderArtifact> DebugRender(Vector offset, Rectangle clipBounds);

    IPlotArrangeMap Merge(IPlotArrangeMap map);

    IPlotArrangeMap Remove(ICollidablePlotElement element);

    IPlotArrangeMap RemoveRange(IEnumerable<ICollidablePlotElement> elements);

    IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds);

    /// <summary>
    /// Adds the new element to the map returned by Remove, not to this instance. The default
    /// therefore holds whether implementations change in place or return new maps.
    /// </summary>
    IPlotArrangeMap Replace(ICollidablePlotElement oldElement, ICollidablePlotElement newElement)
        => Remove(oldElement).Add(newElement);

    IPlotArrangeMap WithAxisClipping(ValueAxisKey valueAxisKey, ClippingLocation location);
}
