/*
 * Arranges a plot's auxiliary shapes (arrows, rectangles, counters) into an arrange map, and turns
 * data-relative anchor targets into positions taken from elements already in that map.
 * ArrangeAuxiliaryShapes sorts the shapes, then passes the map through one shape component after
 * another, so each shape can see what earlier shapes added. The resolve methods search the map for
 * a matching element. Bar or series elements are tried first, then the first line element, then
 * the first area element, with radar and pie elements used for segment and slice targets.
 * OffsetDirectionToVector2 turns a callout direction into a fixed-length offset in which negative
 * Y means above.
 */
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapeComponents;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;
using Vector = Dratanor.Library.Geometry.Vector;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class AuxiliaryShapeArrangeModule
{
    /// <summary>
    /// Every non-Auto offset has this length, including diagonals, because they are normalized
    /// first: (1,-1) becomes roughly (0.7071,-0.7071), then (70.71,-70.71).
    /// </summary>
    public const float c_calloutOffsetLength = 100f;

    public static IPlotArrangeMap ArrangeAuxiliaryShapes(IPlotArrangeMap arrangeMap, PlotVectorArrangePackage vectorPackage)
    {
        var plotAuxShapes = vectorPackage.PlotVector.AuxiliaryShapes;
        // Any space that is not a HorizontalCategoricalPlotSpace counts as vertical, including
        // spaces that are not categorical at all.
        var chartDirection = vectorPackage.Space is HorizontalCategoricalPlotSpace
            ? ChartDirection.Horizontal
            : ChartDirection.Vertical;

        // Arrows score 2 and everything else scores 1, so arrows are arranged after rectangles and
        // counters; ties are broken by render layer, then by index.
        foreach (var plotAuxShape in OrderAuxiliaryShapes(plotAuxShapes))
        {
            // Each component returns a map that replaces the current one, so order matters. Shape
            // types that are not listed leave the map unchanged. Counters get neither the space
            // nor the chart direction.
            arrangeMap = plotAuxShape switch
            {
                ArrowPlotAuxiliaryShape arrowShape =>
                    ArrowAuxiliaryShapeComponent.Instance.Arrange(arrowShape, arrangeMap, vectorPackage.Space, chartDirection),

                RectanglePlotAuxiliaryShape rectangleShape =>
                    RectangleAuxiliaryShapeComponent.Instance.Arrange(rectangleShape, arrangeMap, vectorPackage.Space, chartDirection),

                CounterPlotAuxiliaryShape counterShape =>
                    CounterAuxiliaryShapeComponent.Instance.Arrange(counterShape, arrangeMap),

                _ => arrangeMap,
            };
        }

        return arrangeMap;
    }

    /// <summary>
    /// Returns null when the target kind is not handled or when no element in the map matches it.
    /// </summary>
    public static Vector2? ResolveChartElementRelativeInteractionPoint(
        DataPointRelativeInteractionPoint interactionPoint,
        IPlotArrangeMap arrangeMap,
        IPlotSpace space,
        ChartDirection chartDirection)
    {
        // Stack top passes Up for horizontal charts and Right for vertical ones; stack bottom
        // passes the opposites, Down and Left.
        return interactionPoint.Target switch
        {
            AtSegment atSegment =>
                ResolveAtSegment(atSegment.Category, atSegment.Series, arrangeMap, chartDirection),

            AtStackTop stackTop =>
                ResolveAtStackEdge(stackTop.Category, arrangeMap, chartDirection, Vector.Up, Vector.Right),

            AtStackBottom stackBottom =>
                ResolveAtStackEdge(stackBottom.Category, arrangeMap, chartDirection, Vector.Down, Vector.Left),

            AtSlice atSlice =>
                ResolveAtSlice(atSlice, arrangeMap),

            AtZero atZero =>
                ResolveAtZero(atZero.Category, arrangeMap, space, chartDirection),

            _ => null,
        };
    }

    /// <summary>
    /// Auto and any unlisted value both give a zero vector, so no offset is applied.
    /// </summary>
    public static Vector2 OffsetDirectionToVector2(CalloutOffsetDirection direction)
    {
        return direction switch
        {
            CalloutOffsetDirection.Auto => new Vector2(0, 0),
            CalloutOffsetDirection.AboveRight => new Vector2(1, -1).Normalized() * c_calloutOffsetLength,
            CalloutOffsetDirection.Right => new Vector2(1, 0) * c_calloutOffsetLength,
            CalloutOffsetDirection.BelowRight => new Vector2(1, 1).Normalized() * c_calloutOffsetLength,
            CalloutOffsetDirection.Below => new Vector2(0, 1) * c_calloutOffsetLength,
            CalloutOffsetDirection.BelowLeft => new Vector2(-1, 1).Normalized() * c_calloutOffsetLength,
            CalloutOffsetDirection.Left => new Vector2(-1, 0) * c_calloutOffsetLength,
            CalloutOffsetDirection.AboveLeft => new Vector2(-1, -1).Normalized() * c_calloutOffsetLength,
            CalloutOffsetDirection.Above => new Vector2(0, -1) * c_calloutOffsetLength,
            _ => new Vector2(0, 0),
        };
    }

    /// <summary>
    /// Returns a point on the zero line for the category, or null when no bar, line or area point
    /// matches it.
    /// </summary>
    private static Vector2? ResolveAtZero(
        StructureDimensionKey category,
        IPlotArrangeMap arrangeMap,
        IPlotSpace space,
        ChartDirection chartDirection)
    {
        // Only the first series element with a matching category is used, even when several series
        // are stacked in it.
        var seriesMapElement = arrangeMap
            .OfType<ISeriesMapElement>()
            .FirstOrDefault(x => x.NodePath.GetPlotCategoryKey() == category);

        Vector2? result = null;

        if (seriesMapElement is not null)
        {
            // Takes the bar centre on one axis and the space origin on the other: horizontal
            // charts use the bar's centre X and the origin's Y, vertical charts the origin's X and
            // the bar's centre Y.
            result = chartDirection == ChartDirection.Horizontal
                ? new Vector2(
                    (float)seriesMapElement.BarPoint.Bounds.Center.X,
                    (float)space.Origo.Y)
                : new Vector2(
                    (float)space.Origo.X,
                    (float)seriesMapElement.BarPoint.Bounds.Center.Y);
        }
        else
        {
            // Only the first line element is searched. Area elements are consulted only when the
            // map holds no line element at all.
            var linePlotElement = arrangeMap.OfType<LinePlotMapElement>().FirstOrDefault();

            if (linePlotElement is not null)
            {
                var linePoint = linePlotElement.ValuePoints.Categories
                    .SelectMany(x => x.Values)
                    .FirstOrDefault(x => x.NodeKey.GetPlotCategoryKey() == category);

                var xValue = linePoint?.Location.X;
                var originY = space.Origo.Y;

                if (xValue is not null)
                {
                    // Line and area fallbacks always pair the point's X with the origin's Y,
                    // whatever the chart direction.
                    result = new Vector2((float)xValue.Value, (float)originY);
                }
            }
            else
            {
                var areaPlotElement = arrangeMap.OfType<AreaPlotMapElement>().FirstOrDefault();

                if (areaPlotElement is not null)
                {
                    var areaPoint = areaPlotElement.ValuePoints.Categories
                        .SelectMany(x => x.Values)
                        .FirstOrDefault(x => x.NodeKey.GetPlotCategoryKey() == category);

                    var xValue = areaPoint?.Location.X;
                    var originY = space.Origo.Y;

                    if (xValue is not null)
                    {
                        result = new Vector2((float)xValue.Value, (float)originY);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Finds the outer end of a stack for the category, in the direction chosen by the chart
    /// direction.
    /// </summary>
    private static Vector2? ResolveAtStackEdge(
        StructureDimensionKey category,
        IPlotArrangeMap arrangeMap,
        ChartDirection chartDirection,
        Vector horizontalDirection,
        Vector verticalDirection)
    {
        var verticalDir = chartDirection == ChartDirection.Horizontal
            ? horizontalDirection
            : verticalDirection;

        // This is a deferred query; Any, Skip and the furthest-point search each re-enumerate the
        // map.
        var barPoints = arrangeMap.OfType<ISeriesMapElement>()
            .Where(x => x.NodePath.GetPlotCategoryKey() == category)
            .Select(x => x.BarPoint);

        Dratanor.Library.Geometry.Point? linePoint = null;

        if (barPoints.Any())
        {
            // When several bars share the category, the one furthest in the chosen direction is
            // taken.
            var barPoint = barPoints.Skip(1).Any()
                ? FullSeriesLabelModule.FindBarPointFurthestInDirection(barPoints, verticalDir)
                : null;

            if (barPoint is null)
            {
                return null;
            }

            // Moves from the bar centre by half its height (horizontal) or half its width
            // (vertical). For example, a centre of (50,200) and a height of 40 move 20 units along
            // horizontalDirection.
            linePoint = chartDirection == ChartDirection.Horizontal
                ? barPoint.Bounds.Center + horizontalDirection * (barPoint.Bounds.Height / 2)
                : barPoint.Bounds.Center + verticalDirection * (barPoint.Bounds.Width / 2);
        }
        else
        {
            var linePlotElement = arrangeMap.OfType<LinePlotMapElement>().FirstOrDefault();

            if (linePlotElement is not null)
            {
                // The null-conditional yields null when no line point in this category exists, and
                // that null flows out as the result.
                linePoint = FullSeriesLabelModule.FindLinePointFurthestInDirection(
                    linePlotElement.ValuePoints.Categories
                        .SelectMany(x => x.Values)
                        .Where(x => x.NodeKey.GetPlotCategoryKey() == category),
                    verticalDir)?.Location;
            }
            else
            {
                var areaPlotElement = arrangeMap.OfType<AreaPlotMapElement>().FirstOrDefault();

                if (areaPlotElement is not null)
                {
                    linePoint = FullSeriesLabelModule.FindAreaPointFurthestInDirection(
                        areaPlotElement.ValuePoints.Categories
                            .SelectMany(x => x.Values)
                            .Where(x => x.NodeKey.GetPlotCategoryKey() == category),
                        verticalDir)?.Location;
                }
            }
        }

        return linePoint?.ToVector2();
    }

    /// <summary>
    /// Matches on both category and series, so it resolves a single segment rather than a whole
    /// stack.
    /// </summary>
    private static Vector2? ResolveAtSegment(
        StructureDimensionKey category,
        SeriesKey series,
        IPlotArrangeMap arrangeMap,
        ChartDirection chartDirection)
    {
        var seriesMapElement = arrangeMap.OfType<ISeriesMapElement>()
            .FirstOrDefault(x => x.NodePath.GetPlotCategoryAndSeriesKey()
                .Pipe(a => a.Item1 == category && a.Item2 == series));

        if (seriesMapElement is not null)
        {
            var barRect = seriesMapElement.BarPoint.Bounds;

            // The half-extent is scaled by MathUtility.DirSign of the bar value, with null treated
            // as 0, so the point lands on the edge that the sign selects.
            return chartDirection == ChartDirection.Horizontal
                ? (barRect.Center + Vector.Up * (barRect.Height / 2) * MathUtility.DirSign(seriesMapElement.BarPoint.Value ?? 0)).ToVector2()
                : (barRect.Center + Vector.Right * (barRect.Width / 2) * MathUtility.DirSign(seriesMapElement.BarPoint.Value ?? 0)).ToVector2();
        }
        else
        {
            var linePlotElement = arrangeMap.OfType<LinePlotMapElement>().FirstOrDefault();

            if (linePlotElement is not null)
            {
                var linePoint = linePlotElement.ValuePoints.Categories
                    .SelectMany(x => x.Values)
                    .FirstOrDefault(x => x.NodeKey.GetPlotCategoryAndSeriesKey()
                        .Pipe(a => a.Item1 == category && a.Item2 == series));

                if (linePoint is not null)
                {
                    return linePoint.Location.ToVector2();
                }
            }
            else
            {
                var areaPlotElement = arrangeMap.OfType<AreaPlotMapElement>().FirstOrDefault();

                if (areaPlotElement is not null)
                {
                    var areaPoint = areaPlotElement.ValuePoints.Categories
                        .SelectMany(x => x.Values)
                        .FirstOrDefault(x => x.NodeKey.GetPlotCategoryAndSeriesKey()
                            .Pipe(a => a.Item1 == category && a.Item2 == series));

                    if (areaPoint is not null)
                    {
                        return areaPoint.Location.ToVector2();
                    }
                }
                else
                {
                    // Radar elements are searched only when the map has no series, line or area
                    // element.
                    return ResolveRadarSegment(category, series, arrangeMap);
                }
            }
        }

        // Reached when a line or area element exists but holds no matching point.
        return null;
    }

    /// <summary>
    /// Searches radar series polygons, then dots, then markers, and returns the first match.
    /// </summary>
    private static Vector2? ResolveRadarSegment(
        StructureDimensionKey category,
        SeriesKey series,
        IPlotArrangeMap arrangeMap)
    {
        // A static local function: it captures nothing, so the targets are passed in explicitly.
        static bool Matches(ISyntaxNodePath nodePath, StructureDimensionKey targetCategory, SeriesKey targetSeries)
        {
            var (cat, srs) = nodePath.GetPlotCategoryAndSeriesKey();
            return cat == targetCategory && srs == targetSeries;
        }

        foreach (var element in arrangeMap.OfType<RadarSeriesMapElement>())
        {
            // DataPoints and Vertices are read in parallel, so Vertices needs an entry for every
            // index of DataPoints.
            for (var i = 0; i < element.DataPoints.Length; i++)
            {
                if (Matches(element.DataPoints[i].NodePath, category, series))
                {
                    return element.Vertices[i].ToVector2();
                }
            }
        }

        foreach (var element in arrangeMap.OfType<RadarDotMapElement>())
        {
            if (Matches(element.DataPoint.NodePath, category, series))
            {
                return element.Location.ToVector2();
            }
        }

        foreach (var element in arrangeMap.OfType<RadarMarkerMapElement>())
        {
            if (Matches(element.DataPoint.NodePath, category, series))
            {
                return element.Location.ToVector2();
            }
        }

        return null;
    }

    private static Vector2? ResolveAtSlice(
        AtSlice atSlice,
        IPlotArrangeMap arrangeMap)
    {
        // Slices are matched by series key only; the first pie segment with that series wins.
        var piePoint = arrangeMap.OfType<PieSegmentMapElement>()
            .FirstOrDefault(x => x.NodePath.GetSeriesKey() == atSlice.Series);

        if (piePoint is null)
        {
            return null;
        }

        // Points along the slice's bisector, e.g. a start of 30 and a sweep of 60 give the
        // direction at 60.
        var mid = Vector.DirectionFromEuler(piePoint.StartAngle + piePoint.SweepAngle / 2.0);
        // With a radius of 100, an edge anchor sits at 105, just outside the rim, and an inner
        // anchor at 60.
        var offset = atSlice.AtEdge
            ? piePoint.Radius * 1.05
            : piePoint.Radius * 0.6;

        return (piePoint.Center + mid * offset).ToVector2();
    }

    /// <summary>
    /// OrderBy and ThenBy are stable, so shapes with equal score, layer and index keep their input
    /// order.
    /// </summary>
    private static IEnumerable<IPlotAuxiliaryShape> OrderAuxiliaryShapes(
        ImmutableArray<IPlotAuxiliaryShape> plotAuxShapes) => plotAuxShapes
            .OrderBy(x => ScoreAuxiliaryShapeType(x.GetType()))
            .ThenBy(x => x.RenderPosition.Layer)
            .ThenBy(x => x.RenderPosition.Index);

    /// <summary>
    /// Compares exact runtime types, so a type derived from ArrowPlotAuxiliaryShape would score 1
    /// and be arranged earlier.
    /// </summary>
    private static int ScoreAuxiliaryShapeType(Type type)
    {
        return type == typeof(ArrowPlotAuxiliaryShape) ? 2 : 1;
    }
}
