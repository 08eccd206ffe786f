/*
 * Lays out a horizontal categorical line plot into an arrange map. For each category streak, or
 * once for the whole category axis, it turns data points into positioned line points and adds
 * several elements in turn: the line (with a confidence area when the plot asks for one), markers,
 * clipping indicators, series labels, axis breaks and auxiliaries. Every step takes the current
 * map and returns the map the next step must use. It also reports how much room labels and
 * auxiliaries need beyond the value range, computes the axis break and supplies min/max values for
 * the value axis.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using static Dratanor.Library.Extensions.DoubleExtensions;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class LineHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
    #region private constants

    /// <summary>
    /// Tolerance used by CalculateAuxiliaryHeight, so a label value within 1e-06 of the axis
    /// minimum or maximum still counts as unclipped and reserves space.
    /// </summary>
    private const double c_clippingThreshold = 1e-06;

    #endregion private constants

    #region private constructors

    /// <summary>
    /// Construction is private; callers share the single Instance.
    /// </summary>
    private LineHorizontalPlotComponent() { }

    #endregion private constructors

    #region private static methods

    /// <summary>
    /// Handles only categorical vectors; any other vector leaves the map unchanged. Groups with
    /// more than one auxiliary are arranged only when the first is a value jump, as one cluster;
    /// other multi-member groups add nothing. Single auxiliaries are dispatched by type, and
    /// unknown types leave the map as it is.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxilliaries(
        IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainer<LinePoint> valuePoints
    ) {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector) {
            return arrangeMap;
        }
        foreach (var group in vector.OrderAndClusterAuxiliaries()) {
            // An empty group yields null here, skips the cluster branch and falls to the discard
            // arm below, so the map is returned unchanged.
            var first = group.FirstOrDefault();
            if (group.Skip(1).Any()) {
                switch (first) {
                    case LineValueJumpAuxiliary:
                        arrangeMap = LineValueJumpHorizontalComponent.Instance.ArrangeCluster(group, plotPackage, vectorPackage, arrangeMap);
                        break;
                }
                continue;
            }
            arrangeMap = first switch {
                LineValueJumpAuxiliary jump => LineValueJumpHorizontalComponent.Instance.Arrange(jump, plotPackage, vectorPackage, arrangeMap),
                LevelDifferenceAuxiliary difference => LevelDifferenceHorizontalComponent.FromLinePoint(valuePoints).Arrange(difference, plotPackage, vectorPackage, arrangeMap),
                ClusteredCagrAuxiliary cagr => LineCagrHorizontalComponent.Instance.Arrange(cagr, plotPackage, vectorPackage, arrangeMap),
                ValueLineAuxiliary line => ValueLineHorizontalComponent.Instance.Arrange(line, plotPackage, vectorPackage, arrangeMap),
                _ => arrangeMap,
            };
        }
        return arrangeMap;
    }

    /// <summary>
    /// Pairs each computed series with the vector series at the same SeriesIndex and drops pairs
    /// with no values or no label; an index past vector.Series also drops the pair. Placed labels
    /// are taken from the highest Bounds.Y downward. Each non-manual label is shifted up until it
    /// clears label and marker elements already in the map, including labels placed earlier in this
    /// loop. Manual labels are added where they were placed.
    /// </summary>
    private static IPlotArrangeMap ArrangeFullSeriesLabels(ValuePointContainer<LinePoint> valuePoints, PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space, IPlotArrangeMap arrangeMap) {
        return valuePoints.Series
                          .Select(serie => (serie, space: serie.SeriesIndex < vector.Series.Length ? vector.Series[serie.SeriesIndex] : null))
                          .Where(o => o.serie.Values.Any() && o.space?.Label is not null)
                          .Select(o => (points: o.serie.Values.ToImmutableArray(), o.space!.Label))
                          .Select(x => FullSeriesLabelModule.PlaceFullSeriesLabel(x.points, x.Label, space))
                          .ExceptNulls()
                          .OrderByDescending(x => x.Bounds.Y)
                          .Aggregate(arrangeMap,
                                (a, x) => x is { IsManual: false }
                                    ? a.Add(x.Offset(CollisionModule.OffsetToAvoidCollisions(a, Vector.Up, b =>
                                        b is LabelMapElement or LineMarkerMapElement, [x.BoundingBox])))
                                    : a.Add(x)
        );
    }

    /// <summary>
    /// The order of steps matters: the series labels and the full-series labels run after the
    /// markers, so their collision avoidance sees the markers already in the map.
    /// </summary>
    private static IPlotArrangeMap Arrange(
        PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, HorizontalCategoricalPlotSpace space, PlotVectorHorizontal vector, IPlotArrangeMap arrangeMap, CategoryStreak? streak
    ) {
        var (value_points, clippingTracker) = CalculateAllPoints(space, vector, streak);
        // The point container carries its own map entries, which are merged in before any element
        // that refers to the points.
        arrangeMap = arrangeMap.Merge(value_points.ArrangeMap);
        // The confidence-area element is used only when the plot is a CategoricalPlotHorizontal
        // with UseConfidence set. Any other plot type gets the plain line.
        if (plotPackage.Plot is CategoricalPlotHorizontal { UseConfidence: false } or not CategoricalPlotHorizontal) {
            arrangeMap = arrangeMap.Add(new LinePlotMapElement(value_points, space, ChartDirection.Horizontal, plotPackage.Plot.PlotDefinitionKey, vector.PrimaryIndex));
        }
        else {
            arrangeMap = arrangeMap.Add(new LinePlotWithConfidenceAreaMapElement(value_points, space, ChartDirection.Horizontal, plotPackage.Plot.PlotDefinitionKey, vector.PrimaryIndex));
        }
        arrangeMap = MarkerRenderingResource.ArrangeMarkers(value_points, arrangeMap);
        arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, space.Bounds);
        arrangeMap = LineLabelModule.ArrangeSeriesLabels(value_points, Vector.Right, arrangeMap);
        arrangeMap = ArrangeFullSeriesLabels(value_points, vector, space, arrangeMap);
        arrangeMap = AxisBreakModule.ArrangeAxisBreaks(arrangeMap, space, space.ValueAxis, ChartDirection.Horizontal, [vector.FarValueAxis, vector.NearValueAxis]);
        arrangeMap = ArrangeAuxilliaries(arrangeMap, plotPackage, vectorPackage, value_points);
        arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);
        return arrangeMap;
    }

    /// <summary>
    /// Builds the line points, ordered by x position, and records each value-axis clipping in the
    /// tracker. Each group holds one series' points, already ranked by category position.
    /// </summary>
    private static (ValuePointContainer<LinePoint> valuePoints, ClippingTracker clippingTracker) CalculateAllPoints(HorizontalCategoricalPlotSpace space, PlotVectorHorizontal vector, CategoryStreak? streak) {
        var value_points = new ValuePointContainer<LinePoint>(ValuePointOrderingMode.PositionX);
        var clippingTracker = new ClippingTracker();
        foreach (
            var dataset_group in
                GetDataPointPositionsByCategory(space.CategoryAxis, vector, streak).Where(x => x.position is not null).Pipe(IndexDataPointSeries)
        ) {
            if (dataset_group.Any()) {
                // Keeps only one point of each run outside the category axis: the last (largest
                // position) of the minimum-clipped run and the first of the maximum-clipped run.
                // For example, positions -2, -1 (Minimum), 0, 1 (None), 5, 6 (Maximum) keep -1, 0,
                // 1, 5. Memoize lets Any and the loop share one enumeration.
                var dataset_with_clips = dataset_group.GroupBy(x => x.ClippedPosition.ClippingLocation).SelectMany(group => group.Key switch { ClippingLocation.Minimum => group.TakeLast(1), ClippingLocation.Maximum => group.Take(1), _ => group }).OrderBy(cp => cp.ClippedPosition.Position).Memoize();
                if (dataset_with_clips.Any()) {
                    foreach (var (point, position, index) in dataset_with_clips) {
                        // Points with no value produce no line point, but they still used up a
                        // rank in IndexDataPointSeries, so index counts category slots and not
                        // drawn points.
                        if (point?.DataPoint is not null) {
                            // The value position is kept unclipped. Clipping against the value
                            // axis is recorded separately, both on the point and in the tracker.
                            var position_in_value_axis = space.ValueUnclippedPosition(point.DataPoint.Value);
                            var clipping_location = space.ValueAxis.CalculateClippingLocation(point.DataPoint.Value);
                            var position_in_category_axis = 0.0;
                            if (position is not null) {
                                position_in_category_axis += position.Position;
                            }
                            var datapoint = new Point(position_in_category_axis, position_in_value_axis);
                            var style = (LinePlotElementStyle?)point.Style;
                            // The point carries two clipping states: the value axis location
                            // computed above and the category axis location from the category
                            // position.
                            var value_point = new LinePoint(datapoint, style, point.Label, clipping_location, position?.ClippingLocation ?? ClippingLocation.None, point.CategoryIndex, point.SeriesIndex, index, point.SeriesSyntaxNodePath);

                            if (clipping_location != ClippingLocation.None) {
                                clippingTracker.RegisterClipping(clipping_location);
                            }
                            value_points.Add(value_point);
                        }
                    }
                }
            }
        }
        return (value_points, clippingTracker);
    }

    /// <summary>
    /// Finds the smallest data value over all categories, or 0 when there is none. A positive
    /// minimum gives a break from 0 up to it: a minimum of 40 yields AxisBreak(key, 0, 40, 25). A
    /// minimum of zero or below gives no break.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, AxisBreakKey key) {
        var value = vector.Categories.SelectMany(c => c.DataPoints)
                                     .Select(x => x.DataPoint)
                                     .ExceptNulls()
                                     .DefaultIfEmpty(0.0)
                                     .Min();

        if (value.GreaterThan(.0)) {
            return new AxisBreak(key, 0, value, 25);
        }
        return null;
    }

    /// <summary>
    /// A streak limits the categories to StartCategoryIndex through StartCategoryIndex +
    /// CategoryCount - 1. For example, start 3 and count 2 give categories 3 and 4. The result has
    /// one tuple per data point, paired with its category's position, which may be null.
    /// </summary>
    private static IEnumerable<(ClippedPosition? position, ChartDataPoint point)> GetDataPointPositionsByCategory(ICategoryAxis categoryAxis, PlotVectorHorizontal vector, CategoryStreak? streak) {
        var categories = streak is not null
            ? Enumerable.Range(streak.StartCategoryIndex, streak.CategoryCount).Select(x => vector.Categories[x])
            : vector.Categories;
        return categories.Select(category => (position: categoryAxis.GetUnclippedPosition(category.Index), category))
                         .SelectMany(x => x.category.DataPoints.Select(dp => (x.position, dp)));
    }

    /// <summary>
    /// Groups points by series and sorts each series by category position. Index is the point's
    /// rank within its series after sorting.
    /// </summary>
    private static IEnumerable<IEnumerable<LinePointData>> IndexDataPointSeries(IEnumerable<(ClippedPosition? position, ChartDataPoint point)> dataPointSeries) {
        return dataPointSeries.Where(x => x.position is not null)
                              .GroupBy(x => x.point.SeriesIndex)
                              .Select(x => x.OrderBy(y => y.position?.Position ?? 0.0).Select((y, i) => new LinePointData(y.point, y.position!, i)));
    }
    private sealed record LinePointData(ChartDataPoint ChartDataPoint, ClippedPosition ClippedPosition, int Index);

    #endregion private static methods

    #region public static fields

    /// <summary>
    /// Shared stateless instance used for all horizontal line vectors.
    /// </summary>
    public static readonly LineHorizontalPlotComponent Instance = new();

    #endregion public static fields

    #region public methods

    /// <summary>
    /// Returns the package unchanged when the space or the vector is not the horizontal categorical
    /// kind. With a concrete CategoryAxis, each streak is arranged separately, so each streak gets
    /// its own line, markers and labels.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage) {
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
            return vectorPackage;
        if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
            return vectorPackage;
        var arrangeMap = vectorPackage.ArrangeMap;

        if (space.CategoryAxis is CategoryAxis category_axis) {
            foreach (var streak in category_axis.Streaks.CategoryStreaks) {
                arrangeMap = Arrange(plotPackage, vectorPackage, space, vector, arrangeMap, streak);
            }
        }
        else {
            arrangeMap = Arrange(plotPackage, vectorPackage, space, vector, arrangeMap, null);
        }

        return vectorPackage with {
            ArrangeMap = arrangeMap,
        };
    }

    /// <summary>
    /// Spacing of line graph with the capacity to fit auxiliary lines.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis) {
        // Works in axis units times resolution. Labels below a point lower the bottom edge unless
        // they are outer; labels above a point raise the top edge unless they are inner. For
        // example, MaxValue 100 and Resolution 2 give top 200. A 20-high label on value 95 raises
        // upper to 210, so above is 10.
        var bottom = axis.MinValue * axis.Resolution;
        var lower = bottom;
        var top = axis.MaxValue * axis.Resolution;
        var upper = top;

        foreach (var category in vector.Categories) {
            foreach (var dataPoint in category.DataPoints) {
                if (dataPoint.Label is null) {
                    continue;
                }

                if (dataPoint.DataPoint.HasValue && dataPoint.Label.LabelPlacement is not LabelPlacementManualRelative) {
                    var label = dataPoint.Label;
                    var size = label.Size;
                    var value = dataPoint.DataPoint.Value;

                    // Only include spacing for points that are not clipped
                    if (value >= axis.MinValue - c_clippingThreshold && value <= axis.MaxValue + c_clippingThreshold) {
                        if (label.LabelPlacement is not LabelPlacementPointOuter) {
                            lower = Math.Min(lower, value * axis.Resolution - size.Height);
                        }
                        if (label.LabelPlacement is not LabelPlacementPointInner) {
                            upper = Math.Max(upper, value * axis.Resolution + size.Height);
                        }
                    }
                }
            }
        }
        // Auxiliaries only ever extend the space above the plot; none of them lowers the bottom
        // edge.
        foreach (var aux in vector.Auxiliaries) {
            switch (aux) {
                case ClusteredCagrAuxiliary cagr:
                    var cagrSpacing = LineCagrHorizontalComponent.Instance.CalculateSpacing(cagr, vector, axis);
                    upper = Math.Max(upper, cagrSpacing.Top);
                    break;

                case LineValueJumpAuxiliary jump:
                    var jumpSpacing = LineValueJumpHorizontalComponent.Instance.CalculateSpacing(jump, vector, axis);
                    upper = Math.Max(upper, jumpSpacing.Top);
                    break;

                case ValueLineAuxiliary line:
                    var lineSpacing = ValueLineHorizontalComponent.Instance.CalculateSpacing(line, vector, axis);
                    upper = Math.Max(upper, lineSpacing.Top);
                    break;

                default: break;
            }
        }
        // Clamped at zero, so a plot whose labels stay inside the range reserves no extra space.
        var above = Math.Max(0, upper - top);
        var below = Math.Max(0, bottom - lower);
        return new AuxiliarySpacing(below, above);
    }

    public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue) {
        // Only the first axis break's mode decides the result. Legacy is derived from the data
        // minimum, Manual resolves a minimum size from the matrix first, and any other mode gives
        // no break.
        var stateBreak = vector.AxisBreaks.First();
        switch (stateBreak.State) {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, stateBreak.AxisBreakKey);
            case AxisBreakMode.Manual:
                var assignedSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, stateBreak, ChartDirection.Horizontal);
                return DefaultAxisBreakResolver.Resolve(vector.Categories, stateBreak, resolution, assignedSize, dataMinValue, dataMaxValue);
            default:
                return null;
        }
    }

    public (double, double) CalculateMinMax(ICategoricalPlotVector vector) {
        // Delegates to the shared clustered min/max calculation for categorical vectors.
        return PlotComponentResources.CalculateClusteredMinMax(vector);
    }


    #endregion public methods
}
