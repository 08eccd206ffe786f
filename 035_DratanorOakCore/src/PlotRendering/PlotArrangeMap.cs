/*
 * Holds collidable plot elements in an immutable list, together with a clipping location recorded
 * per value axis. Add, AddRange, Remove, RemoveRange, Replace, WithAxisClipping and Merge each
 * return a new map and leave the current one unchanged, and each carries the axis clipping into
 * the new instance. Every query scans the whole list. A collision test first checks each element's
 * bounding box against a rectangle, using a 0.5 tolerance, and then checks that element's
 * primitives. Rendering is handed to AuxiliaryLabelLineClipper, and DebugRender draws translucent
 * red boxes.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Pen = Dratanor.Elements.Primitives.Pen;
using SolidColorBrush = Dratanor.Elements.Primitives.SolidColorBrush;

namespace Dratanor.Oak.Core.PlotRendering;

public class PlotArrangeMap : IPlotArrangeMap
{
    /// <summary>
    /// Tolerance passed to every CollidesWith call in this class; here it is a double, while the
    /// tree-based map uses a float.
    /// </summary>
    private const double c_collisionTolerance = 0.5;

    /// <summary>
    /// Each access builds a fresh empty map with no axis clipping.
    /// </summary>
    public static PlotArrangeMap Empty => new(ImmutableList.Create<ICollidablePlotElement>());

    private readonly ImmutableList<ICollidablePlotElement> _elements;
    /// <summary>
    /// Clipping per value axis; Add, Remove and Replace pass it along unchanged, and Merge combines
    /// it with the other map's.
    /// </summary>
    private readonly ImmutableDictionary<ValueAxisKey, ClippingLocation> _axisClipping;

    public static PlotArrangeMap Create(ICollidablePlotElement element)
    {
        return new PlotArrangeMap(ImmutableList.Create([element]));
    }

    public static PlotArrangeMap Create(IEnumerable<ICollidablePlotElement> elements)
    {
        // ToArray enumerates the input sequence exactly once before the list is built.
        return new PlotArrangeMap(ImmutableList.Create(elements.ToArray()));
    }

    /// <summary>
    /// The given list becomes the backing list directly; no copy is made.
    /// </summary>
    public static PlotArrangeMap Create(params ImmutableList<ICollidablePlotElement> elements)
    {
        return new PlotArrangeMap(elements);
    }

    public PlotArrangeMap(ImmutableList<ICollidablePlotElement> elements) : this(elements, ImmutableDictionary<ValueAxisKey, ClippingLocation>.Empty)
    {
    }

    private PlotArrangeMap(ImmutableList<ICollidablePlotElement> elements, ImmutableDictionary<ValueAxisKey, ClippingLocation> axisClipping)
    {
        _elements = elements;
        _axisClipping = axisClipping;
    }

    public ImmutableDictionary<ValueAxisKey, ClippingLocation> AxisClipping => _axisClipping;

    /// <summary>
    /// The new map shares the current element list and differs only in its clipping record.
    /// </summary>
    public IPlotArrangeMap WithAxisClipping(ValueAxisKey valueAxisKey, ClippingLocation location) =>
        new PlotArrangeMap(_elements, _axisClipping.Record(valueAxisKey, location));

    /// <summary>
    /// The explicit interface members forward to the public methods, which return the concrete
    /// PlotArrangeMap for callers that hold that type.
    /// </summary>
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

    IPlotArrangeMap IPlotArrangeMap.Replace(ICollidablePlotElement oldElement, ICollidablePlotElement newElement)
    {
        return Replace(oldElement, newElement);
    }

    public PlotArrangeMap Add(ICollidablePlotElement element)
    {
        return new PlotArrangeMap(_elements.Add(element), _axisClipping);
    }

    public PlotArrangeMap AddRange(IEnumerable<ICollidablePlotElement> elements)
    {
        return new PlotArrangeMap(_elements.AddRange(elements), _axisClipping);
    }

    /// <summary>
    /// The segment is replaced by the rectangle built from its two endpoints. A hit anywhere in
    /// that rectangle counts, not only along the line as in the tree-based map.
    /// </summary>
    public IEnumerable<ICollidablePlotElement> BoundingBoxCollisions(Point startPoint, Point endPoint, Func<ICollidablePlotElement, bool>? filter = null)
    {
        Rectangle rectangle = Rectangle.From([startPoint, endPoint]);

        return BoundingBoxCollisions(rectangle, filter);
    }

    public IEnumerable<ICollidablePlotElement> BoundingBoxCollisions(Rectangle rectangle, Func<ICollidablePlotElement, bool>? filter = null)
    {
        // A null filter lets every element through; the filter runs before the geometric test.
        return _elements
            .Where(filter ?? (_ => true))
            .Where(x => rectangle.CollidesWith(x.BoundingBox, c_collisionTolerance));
    }

    public Rectangle CalculateBoundingBox()
    {
        // Folds from Rectangle.Empty, so an empty map yields Rectangle.Empty.
        return _elements.Select(x => x.BoundingBox).Aggregate(Rectangle.Empty,
            (a, x) => a.SurroundingRectangle(x));
    }

    /// <summary>
    /// The filter is inverted: elements for which it returns true are left out of the bounds.
    /// </summary>
    public Rectangle CalculateBoundingBox(Func<ICollidablePlotElement, bool> filter) => _elements
        .Where(x => !filter(x))
        .Select(x => x.BoundingBox)
        .Aggregate(Rectangle.Empty, (a, x) => a.SurroundingRectangle(x));

    public IEnumerable<CollisionHit> Collisions(Point startPoint, Point endPoint, Func<ICollidablePlotElement, bool>? filter = null)
    {
        Rectangle rectangle = Rectangle.From([startPoint, endPoint]);

        return Collisions(rectangle, filter);
    }

    public IEnumerable<CollisionHit> Collisions(Rectangle rectangle, Func<ICollidablePlotElement, bool>? filter = null)
    {
        // This is a two-stage test, element bounding box first and then each primitive. An element
        // yields one CollisionHit per colliding primitive, so it can appear several times or not
        // at all.
        return _elements
            .Where(filter ?? (_ => true))
            .Where(x => rectangle.CollidesWith(x.BoundingBox, c_collisionTolerance))
            .SelectMany(x => x.Primitives.Where(y => rectangle.CollidesWith(y, c_collisionTolerance))
                .Select(y => new CollisionHit(x, y)));
    }

    public IEnumerable<IRenderArtifact> DebugRender(Vector offset, Rectangle clipBounds)
    {
        // Enumerates through GetEnumerator and draws every element box, offset, at z-order 999. It
        // then appends one outline of the clip bounds, inflated by 1.5 and drawn with a 3-wide
        // pen.
        return this.Select(x => x.BoundingBox.Offset(offset))
            .Select(x =>
                new RectangleArtifact(bounds: x,
                    zOrder: 999, fill: new SolidColorBrush(global::Grunt.Chromatics.Color.FromArgb(50, 255, 0, 0)),
                    stroke: Pen.Create(global::Grunt.Chromatics.Color.FromArgb(100, 255, 0, 0), 1), data: null)).Append(
                new RectangleArtifact(clipBounds.Inflate(1.5), 999, SolidColorBrush.Transparent,
                    Pen.Create(global::Grunt.Chromatics.Color.FromArgb(100, 255, 0, 0), 3)))
            ;
    }

    public IEnumerator<ICollidablePlotElement> GetEnumerator()
    {
        return _elements.GetEnumerator();
    }

    public IPlotArrangeMap Merge(IPlotArrangeMap map)
    {
        // Dispatches on the concrete type. A tree map contributes the elements it enumerates plus
        // its clipping, and any other implementation throws NotSupportedException.
        return map switch
        {
            PlotArrangeMap x => Merge(x),
            PlotArrangeTreeMap x => new PlotArrangeMap(_elements.AddRange(x), _axisClipping.Union(x.AxisClipping)),
            _ => throw new NotSupportedException($"{map} cannot be merged into {nameof(PlotArrangeMap)}")
        };
    }

    public PlotArrangeMap Merge(PlotArrangeMap map)
    {
        // Elements of the other map are appended after this map's elements, in their list order.
        return new PlotArrangeMap(_elements.AddRange(map._elements), _axisClipping.Union(map._axisClipping));
    }

    public IPlotArrangeMap Remove(ICollidablePlotElement element)
    {
        // ImmutableList.Remove drops only the first matching element; if the element is absent,
        // the list stays the same.
        return new PlotArrangeMap(_elements.Remove(element), _axisClipping);
    }

    public IPlotArrangeMap RemoveRange(IEnumerable<ICollidablePlotElement> elements)
    {
        // Removes the first match of each given element; elements that are not present are
        // ignored.
        return new PlotArrangeMap(_elements.RemoveRange(elements), _axisClipping);
    }

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Rendering and any clipping of label lines are left entirely to
        // AuxiliaryLabelLineClipper.
        return AuxiliaryLabelLineClipper.Render(_elements, offset, clipBounds);
    }

    public PlotArrangeMap Replace(ICollidablePlotElement oldElement, ICollidablePlotElement newElement)
    {
        // ImmutableList.Replace throws ArgumentException when oldElement is not in the list.
        return new PlotArrangeMap(_elements.Replace(oldElement, newElement), _axisClipping);
    }
}
