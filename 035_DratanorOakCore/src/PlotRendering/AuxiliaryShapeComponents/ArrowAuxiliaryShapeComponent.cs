/*
 * Resolves the two endpoints of an arrow shape and adds an arrow map element when both resolve. An
 * endpoint can be an absolute position, a data point, or a rectangle shape located by key in the
 * arrange map. Referenced rectangles must therefore already be arranged. For a rectangle endpoint,
 * the arrow attaches to the center of the edge nearest the other endpoint. That other endpoint is
 * measured by GetInteractionPointPosition, which uses a rectangle's center and does not recurse
 * back.
 */
using System.Numerics;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapeComponents;

public class ArrowAuxiliaryShapeComponent
{
    public static readonly ArrowAuxiliaryShapeComponent Instance = new();

    private static Vector2? GetInteractionPointPosition(
        IAuxiliaryShapeInteractionPoint point,
        IPlotArrangeMap arrangeMap,
        IPlotSpace space,
        ChartDirection chartDirection)
    {
        // Handle absolute position
        if (point is AbsolutePositionInteractionPoint absolute)
        {
            return absolute.Position;
        }

        // Handle auxiliary shape relative (returns center of the shape for arrow endpoint)
        if (point is AuxiliaryShapeRelativeInteractionPoint relative)
        {
            // A rectangle is found by matching shape keys. If none matches, the position is null.
            var auxiliaryMapElement = arrangeMap.OfType<RectangleAuxiliaryShapeMapElement>()
                .FirstOrDefault(x => x.AuxiliaryShape.Key == relative.Key);

            var position = auxiliaryMapElement?.Bounds.Center;
            return position is null
                ? null
                : (Vector2)position;
        }

        // Handle data point relative
        if (point is DataPointRelativeInteractionPoint dataPointRelative)
        {
            return AuxiliaryShapeArrangeModule.ResolveChartElementRelativeInteractionPoint(
                dataPointRelative, arrangeMap, space, chartDirection);
        }

        // Unrecognised interaction point types resolve to null.
        return null;
    }

    /// <summary>
    /// Resolves an interaction point for use as an endpoint of an arrow.
    /// For auxiliary shape relative points, returns the center of the shape's edge closest to the other point.
    /// </summary>
    private static Vector2? ResolveInteractionPoint(
        IAuxiliaryShapeInteractionPoint interactionPoint,
        IAuxiliaryShapeInteractionPoint otherInteractionPoint,
        IPlotArrangeMap arrangeMap,
        IPlotSpace space,
        ChartDirection chartDirection)
    {
        // Handle absolute position
        if (interactionPoint is AbsolutePositionInteractionPoint absolute)
        {
            return absolute.Position;
        }

        // Handle auxiliary shape relative
        if (interactionPoint is AuxiliaryShapeRelativeInteractionPoint relative)
        {
            var auxiliaryMapElement = arrangeMap.OfType<RectangleAuxiliaryShapeMapElement>()
                .FirstOrDefault(x => x.AuxiliaryShape.Key == relative.Key);

            if (auxiliaryMapElement is not null)
            {
                // Get the other interaction point position to determine the best edge
                var otherPosition = GetInteractionPointPosition(otherInteractionPoint, arrangeMap, space, chartDirection);
                if (otherPosition is null)
                {
                    return null;
                }

                return auxiliaryMapElement.ClosestEdgeCenterPointToPoint((Vector2)otherPosition);
            }
        }

        // Handle data point relative
        if (interactionPoint is DataPointRelativeInteractionPoint dataPointRelative)
        {
            return AuxiliaryShapeArrangeModule.ResolveChartElementRelativeInteractionPoint(
                dataPointRelative, arrangeMap, space, chartDirection);
        }

        return null;
    }

    public IPlotArrangeMap Arrange(ArrowPlotAuxiliaryShape auxiliary, IPlotArrangeMap arrangeMap,
        IPlotSpace space, ChartDirection chartDirection)
    {
        var fromPoint = ResolveInteractionPoint(auxiliary.From, auxiliary.To, arrangeMap, space, chartDirection);
        var toPoint = ResolveInteractionPoint(auxiliary.To, auxiliary.From, arrangeMap, space, chartDirection);

        // If either end fails to resolve, no arrow is added and the map is returned unchanged.
        if (fromPoint is null || toPoint is null)
        {
            return arrangeMap;
        }

        var mapElement = ArrowAuxiliaryShapeMapElement.Create(
            (Vector2)fromPoint,
            (Vector2)toPoint,
            auxiliary);

        arrangeMap = arrangeMap.Add(mapElement);
        return arrangeMap;
    }
}
