/*
 * Extensions over the plot arrange map: recording which value axes are clipped and where,
 * collision queries against element bounding boxes, and rendering relative to the table origin.
 * Clipping is kept per value axis key in immutable dictionaries, and locations are merged by
 * bitwise OR, so recording a location keeps the ones recorded before. The collision helpers are
 * built on the map's rectangle query and an optional element filter.
 */
using Dratanor.Elements;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public static class PlotArrangeMapExtensions
{
    public static IPlotArrangeMap WithAxisClipping(this IPlotArrangeMap map, IValueAxisVisual visual, ClippingLocation location)
    {
        // A None location adds nothing, and a visual without a value axis annotation leaves the
        // map unchanged; otherwise the clipping is stored under the annotation's logical value
        // axis key.
        if (location == ClippingLocation.None)
            return map;

        if (visual?.Identifier?.NodeKey?.Current?.Annotation is not ValueAxisAnnotation annotation)
            return map;

        return map.WithAxisClipping(annotation.LogicalValueAxisKey, location);
    }
    internal static ImmutableDictionary<ValueAxisKey, ClippingLocation> Record(this ImmutableDictionary<ValueAxisKey, ClippingLocation> clipping, ValueAxisKey valueAxisKey, ClippingLocation location)
    {
        if (location == ClippingLocation.None)
            return clipping;

        // A key not yet present starts from the default value, and a new location is ORed onto any
        // earlier one, so recording two different locations for one axis keeps both flags.
        return clipping.SetItem(valueAxisKey, clipping.GetValueOrDefault(valueAxisKey) | location);
    }
    internal static ImmutableDictionary<ValueAxisKey, ClippingLocation> Union(this ImmutableDictionary<ValueAxisKey, ClippingLocation> clipping, ImmutableDictionary<ValueAxisKey, ClippingLocation> other)
    {
        // Folds each entry of other into clipping through Record, so keys found in both
        // dictionaries end up with their locations ORed.
        return other.Aggregate(clipping, (a, x) => a.Record(x.Key, x.Value));
    }
    // Search functions
    public static bool BoundingBoxCollides(this IPlotArrangeMap map, ICollidablePlotElement element, Func<ICollidablePlotElement, bool>? filter = null)
    {
        return !map.BoundingBoxCollisions(element, filter).IsEmpty();
    }
    public static bool BoundingBoxCollides(this IPlotArrangeMap map, Rectangle collider, Func<ICollidablePlotElement, bool>? filter = null)
    {
        return !map.BoundingBoxCollisions(collider, filter).IsEmpty();
    }
    public static IEnumerable<ICollidablePlotElement> BoundingBoxCollisions(this IPlotArrangeMap map, ICollidablePlotElement element, Func<ICollidablePlotElement, bool>? filter = null)
    {
        // Removes the element itself from the results, so it is never reported as colliding with
        // itself.
        return map.BoundingBoxCollisions(element.BoundingBox, filter).Where(x => !x.IsSame(element));
    }
    public static double CalculateOverlap(this IPlotArrangeMap map, Func<Rectangle, Rectangle, double> calculateOverlap, Func<ICollidablePlotElement, bool>? filter, params IEnumerable<Rectangle> colliders)
    {
        // Applies the overlap function to each collider and every element it collides with, and
        // returns the largest value; if there are no collisions at all, the result is 0.
        return colliders.SelectMany(collider => map
            .BoundingBoxCollisions(collider, filter)
            .Select(element => calculateOverlap.Invoke(element.BoundingBox, collider)))
            .DefaultIfEmpty(0)
            .Max();
    }
    public static IEnumerable<IRenderArtifact> Render(this IPlotArrangeMap map, PlotRenderingPackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // The table bounds' point serves as the render origin, and the vector's space bounds serve
        // as the render bounds.
        var origin = (Vector)plotPackage.TableBounds.Point;
        var bounds = vectorPackage.Space.Bounds;
        return map.Render(origin, bounds);
    }
}
