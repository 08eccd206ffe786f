/*
 * Serves as the spatially indexed counterpart of the list-based map and stores its elements in a
 * CollidablesTree. Add, AddRange, Remove, RemoveRange, Replace, WithAxisClipping and Merge change
 * this instance in place and return it, so every holder of the reference sees the change and an
 * earlier reference is no snapshot. Rectangle queries go through the tree's Intersect with a 0.5
 * tolerance. A segment query casts a ray from the start point toward the end point, limited to the
 * segment's length, and Collisions then tests each primitive's AABB against that same ray. Render
 * asks the tree which items to draw and renders each one.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tree;
using System.Collections.Immutable;
using System.Numerics;
using Pen = Dratanor.Elements.Primitives.Pen;
using SolidColorBrush = Dratanor.Elements.Primitives.SolidColorBrush;
using Vector = Dratanor.Library.Geometry.Vector;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class PlotArrangeTreeMap : IPlotArrangeMap
{
    /// <summary>
    /// Single precision, matching the float-based Vector2 math used for tree queries.
    /// </summary>
    private const float c_collisionTolerance = 0.5f;

    /// <summary>
    /// Every mutating method works on this one tree; it is never swapped for another.
    /// </summary>
    private readonly CollidablesTree _tree;

    public static PlotArrangeTreeMap Empty => new(CollidablesTree.Empty);

    public static PlotArrangeTreeMap Create(IEnumerable<ICollidablePlotElement> elements)
    {
        return new PlotArrangeTreeMap(CollidablesTree.Build(elements));
    }

    public static PlotArrangeTreeMap Create(ICollidablePlotElement element)
    {
        return new PlotArrangeTreeMap(CollidablesTree.Build(element));
    }

    /// <summary>
    /// Reassigned by WithAxisClipping and both Merge overloads; this is the map's only reassigned
    /// state.
    /// </summary>
    private ImmutableDictionary<ValueAxisKey, ClippingLocation> _axisClipping = ImmutableDictionary<ValueAxisKey, ClippingLocation>.Empty;
    /// <summary>
    /// The map keeps the tree it is given and calls Insert, Remove and Replace on that same tree.
    /// </summary>
    public PlotArrangeTreeMap(CollidablesTree tree)
    {
        _tree = tree;
    }

    public ImmutableDictionary<ValueAxisKey, ClippingLocation> AxisClipping => _axisClipping;
    
    public IPlotArrangeMap WithAxisClipping(ValueAxisKey valueAxisKey, ClippingLocation location)
    {
        // Updates this map in place, unlike the list map, which returns a new instance.
        _axisClipping = _axisClipping.Record(valueAxisKey, location);
        return this;
    }

    public IEnumerable<ICollidablePlotElement> Objects => _tree.Objects;

    IPlotArrangeMap IPlotArrangeMap.Add(ICollidablePlotElement element)
    {
        return Add(element);
    }

    IPlotArrangeMap IPlotArrangeMap.AddRange(IEnumerable<ICollidablePlotElement> elements)
    {
        return AddRange(elements);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public PlotArrangeTreeMap Add(ICollidablePlotElement element)
    {
        _tree.Insert(element);
        return this;
    }

    public PlotArrangeTreeMap AddRange(IEnumerable<ICollidablePlotElement> elements)
    {
        foreach (var element in elements)
            _tree.Insert(element);
        return this;
    }

    public IEnumerable<ICollidablePlotElement> BoundingBoxCollisions(Point startPoint, Point endPoint, Func<ICollidablePlotElement, bool>? filter = null)
    {
        // Example: start (0,0) and end (3,4) give direction (3,4), unit direction (0.6,0.8) and
        // ray length 5.
        var start = (Vector2)startPoint;
        var direction = (Vector2)endPoint - start;
        // The segment is tested as a ray with no tolerance, not as the endpoint rectangle the list
        // map uses.
        var intersected = _tree.Intersect(start, Vector2.Normalize(direction), direction.Length());

        // The filter runs after the spatial query, on the intersected elements only.
        return filter != null
            ? intersected.Where(filter)
            : intersected;
    }

    public IEnumerable<ICollidablePlotElement> BoundingBoxCollisions(Rectangle rectangle, Func<ICollidablePlotElement, bool>? filter = null)
    {
        var intersected = _tree.Intersect(rectangle, c_collisionTolerance);

        return filter != null 
            ? intersected.Where(filter)
            : intersected;
    }

    /// <summary>
    /// Returns the bounds the tree keeps, without scanning its elements.
    /// </summary>
    public Rectangle CalculateBoundingBox() => _tree.Bounds;

    /// <summary>
    /// As in the list map, elements for which the filter returns true are excluded. This overload
    /// scans all of the tree's objects.
    /// </summary>
    public Rectangle CalculateBoundingBox(Func<ICollidablePlotElement, bool> filter)
    {
        return _tree.Objects
            .Where(x => !filter(x))
            .Select(x => x.BoundingBox)
            .Aggregate(Rectangle.Empty, (a, x) => a.SurroundingRectangle(x));
    }

    public IEnumerable<CollisionHit> Collisions(Point startPoint, Point endPoint, Func<ICollidablePlotElement, bool>? filter = null)
    {
        var start = (Vector2)startPoint;
        var direction = (Vector2)endPoint - start;
        // The component-wise reciprocal of the unit direction, as AABB.Intersect expects. Unit
        // (0.6,0.8) gives about (1.667,1.25), and a zero component becomes float infinity.
        var invDirection = Vector2.One / Vector2.Normalize(direction);
        var length = direction.Length();

        // Reuses the element-level ray query, then narrows the result to the primitives whose
        // boxes the same ray hits.
        return BoundingBoxCollisions(startPoint, endPoint, filter)
            .SelectMany(x => x.Primitives.Where(y => new AABB(y).Intersect(start, invDirection, length))
                .Select(y => new CollisionHit(x, y)));
    }

    public IEnumerable<CollisionHit> Collisions(Rectangle rectangle, Func<ICollidablePlotElement, bool>? filter = null)
    {
        // Elements come from the tree query, and primitives are then checked with CollidesWith and
        // the same tolerance.
        return BoundingBoxCollisions(rectangle, filter)
            .SelectMany(x => x.Primitives
                .Where(y => rectangle.CollidesWith(y, c_collisionTolerance))
                .Select(y => new CollisionHit(x, y)));
    }

    public IEnumerable<IRenderArtifact> DebugRender(Vector offset, Rectangle clipBounds)
    {
        // The tree supplies its own debug boxes; an outline of the clip bounds, inflated by 1.5,
        // is appended.
        return _tree.DebugRender(offset, clipBounds).Append(
            new RectangleArtifact(clipBounds.Inflate(1.5), 999, SolidColorBrush.Transparent,
                Pen.Create(global::Grunt.Chromatics.Color.FromArgb(100, 255, 0, 0), 3)))
            ;
    }

    public IEnumerator<ICollidablePlotElement> GetEnumerator()
    {
        return _tree.Objects.GetEnumerator();
    }

    public IPlotArrangeMap Merge(IPlotArrangeMap map)
    {
        // The clipping union happens before the type switch, so it is already applied when an
        // unsupported map type throws.
        this._axisClipping = _axisClipping.Union(map.AxisClipping);

        return map switch
        {
            PlotArrangeMap x => AddRange(x),
            PlotArrangeTreeMap x => AddRange(x),
            _ => throw new NotSupportedException($"{map} cannot be merged into {nameof(PlotArrangeTreeMap)}")
        };
    }

    public PlotArrangeTreeMap Merge(PlotArrangeTreeMap map)
    {
        _axisClipping = _axisClipping.Union(map._axisClipping);

        // Iterates the other map's tree objects and inserts each one into this map's tree.
        foreach (var item in map)
            _tree.Insert(item);

        return this;
    }

    public IPlotArrangeMap Remove(ICollidablePlotElement element)
    {
        // Removes the element from the tree in place.
        _tree.Remove(element);
        return this;
    }

    public IPlotArrangeMap RemoveRange(IEnumerable<ICollidablePlotElement> elements)
    {
        foreach (var item in elements)
            _tree.Remove(item);

        return this;
    }

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // The tree returns the items to draw, and each is rendered with the same offset and clip
        // bounds.
        return _tree.Render(offset, clipBounds).SelectMany(x => x.Render(offset, clipBounds));
    }

    public IPlotArrangeMap Replace(ICollidablePlotElement oldElement, ICollidablePlotElement newElement)
    {
        _tree.Replace(oldElement, newElement);
        return this;
    }
}
