/*
 * Lays out a horizontal stacked 100% area plot, in which each category's values are drawn as
 * shares of that category's total absolute value. Arrange checks the space and vector types, then
 * runs one pass per category streak, or a single pass when the axis has no streaks. Each pass
 * builds a stacked point container through CalculateAllDataPoints and CalculatePointsForCategory,
 * which walk a SingleValueStack so that every point sits on top of the shares before it. The pass
 * then adds area, marker, label, clipping and auxiliary elements to one immutable arrange map,
 * reassigning the map after every step. CalculateMinMax reports the value range in the same
 * proportion units, so the value axis matches the drawn depths.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;
using static Dratanor.Library.Geometry.Vector;
using static Dratanor.Oak.Core.PlotRendering.Modules.AreaModule;
using static Dratanor.Oak.Core.PlotRendering.Modules.AxisModule;
using static Dratanor.Oak.Core.PlotRendering.Modules.SeriesLabelModule;
namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Renders a stacked 100% area plot.
/// </summary>
public sealed class Stacked100AreaHorizontalPlotComponent : IPlotVectorComponent, IPlotValueProvider, IAuxiliaryProviderHorizontal
{
    /// <summary>
    /// The constructor is private, so the shared Instance is the only object; the class keeps no
    /// per-call state.
    /// </summary>
    private Stacked100AreaHorizontalPlotComponent()
    {
    }

    public static readonly Stacked100AreaHorizontalPlotComponent Instance = new();

    /// <summary>
    /// Tolerance in the comparisons against the plot edges and the axis range, so a point exactly
    /// on an edge after rounding is not reported as clipped.
    /// </summary>
    private const double c_clippingThreshold = 0.000001;
    /// <summary>
    /// Gap between the top of a category's stack and the bottom of its total label.
    /// </summary>
    private const double c_totalLabelMargin = 2.0;

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Any other space or vector type gets the package back unchanged, with nothing arranged.
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
        {
            return vectorPackage;
        }

        if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
        {
            return vectorPackage;
        }

        var bounds = space.Bounds;

        var plotGuides = new PlotGuides(bounds.Bottom, space.Origo.Y, bounds.Top, PlotCutAway.FromSpace(space));

        var originThickness = GetOriginThickness(plotGuides, vector.CategoryAxis, vector.OrigoLine);

        var arrangeMap = vectorPackage.ArrangeMap;

        // With streaks, each streak is arranged separately from its own slice of categories;
        // otherwise one pass covers every category.
        if (space.CategoryAxis is CategoryAxis categoryAxis)
        {
            foreach (var streak in categoryAxis.Streaks.CategoryStreaks)
            {
                CalculateDatapoints(streak);
            }
        }
        else
        {
            CalculateDatapoints();
        }

        // The local function below reassigns the captured arrangeMap, so the value returned here
        // holds the results of every pass.
        return vectorPackage with { ArrangeMap = arrangeMap };

        void CalculateDatapoints(CategoryStreak? streak = null)
        {
            var (container, clippingTracker) = CalculateAllDataPoints(vector, space, streak, plotPackage.Info);

            var axisBreakVisuals = vector.GetAxisBreakVisuals();

            var series = CreateSeries(container, space, originThickness, ChartDirection.Horizontal);

            var mapElement = new AreaPlotMapElement(series, container, bounds, plotGuides);

            arrangeMap = arrangeMap.Add(mapElement);

            arrangeMap = ArrangeMarkers(arrangeMap, container);

            var labels = CreateHorizontalAreaSeriesLabels(container, axisBreakVisuals, plotPackage.Info);

            arrangeMap = arrangeMap.Merge(labels);

            // Labels that CalculatePointsForCategory put into the container, such as total labels,
            // are merged here because they were never added to the map directly.
            var remainingLabels = container.ArrangeMap;

            arrangeMap = arrangeMap.Merge(remainingLabels);

            // Full series labels are placed after the point labels, because their collision
            // avoidance only checks label elements already in the map.
            arrangeMap = LayoutFullSeriesLabels(arrangeMap, series, vector, space, mapElement);

            arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(clippingTracker, bounds));

            arrangeMap = arrangeMap.PushTotalLabels(Up);

            arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, container);
        }
    }

    /// <summary>
    /// Only the first auxiliary of each cluster is arranged, and types other than value lines and
    /// level differences are passed over.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector categoricalPlotVector)
        {
            return arrangeMap;
        }

        var clusters = categoricalPlotVector.OrderAndClusterAuxiliaries();

        foreach (var auxiliaries in clusters)
        {
            var auxiliary = auxiliaries.FirstOrDefault();

            arrangeMap = auxiliary switch
            {
                ValueLineAuxiliary valueLineAuxiliary
                    => ValueLineHorizontalComponent.Instance.Arrange(
                        valueLineAuxiliary,
                        plotPackage,
                        vectorPackage,
                        arrangeMap),

                LevelDifferenceAuxiliary levelDifferenceAuxiliary
                    => LevelDifferenceHorizontalComponent
                        .FromAreaPoint(valuePoints)
                        .Arrange(levelDifferenceAuxiliary, plotPackage, vectorPackage, arrangeMap),

                _ => arrangeMap
            };
        }

        // The finished map is handed back to the container after all auxiliaries are arranged.
        valuePoints.ApplyLabelMapChange(_ => arrangeMap);

        return arrangeMap;
    }

    private static IPlotArrangeMap ArrangeMarkers(IPlotArrangeMap arrangeMap, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        // The first series in the container is skipped. Markers are added only for points with no
        // value clipping and a marker kind other than None.
        foreach (var series in valuePoints.Series.Skip(1))
        {
            // Add marker map elements only for non-clipped data
            foreach (var point in series.Values)
            {
                if (point.ValueClipping is not ClippingLocation.None || point.Style.MarkerKind is MarkerKind.None)
                {
                    continue;
                }

                arrangeMap = arrangeMap.Add(new AreaMarkerMapElement(point.Location, point.Style, point.NodeKey));
            }
        }

        return arrangeMap;
    }

    private static (ValuePointContainerStacked<AreaPoint> Container, ClippingTracker ClippingTracker) CalculateAllDataPoints(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space, CategoryStreak? streak, IMatrixInfoProvider info)
    {
        var container = new ValuePointContainerStacked<AreaPoint>(ValuePointOrderingMode.PositionX);

        // Cast throws InvalidCastException if any category is not a CategoryStacked100.
        var categories = vector.Categories.Cast<CategoryStacked100>().ToArray();

        var clippingTracker = new ClippingTracker();

        var categoriesByPosition = GetDataPointPositionsByCategory(categories, streak);

        foreach (var category in categoriesByPosition)
        {
            var columnIndex = category.Index;

            var columnLeftEdgePosition = info.GetColumnLeft(columnIndex);
            // The right edge comes from the last column the category spans: index 3 with span 2
            // covers columns 3 and 4.
            var columnRightEdgePosition = info.GetColumnRight(columnIndex + category.ChartDirectionSpan - 1);

            // These guides are only checked for validity; a category whose cell is invalid is
            // skipped completely.
            var cellMeasurement = new HorizontalCellGuides(columnLeftEdgePosition, columnRightEdgePosition, category.Margin);

            if (!cellMeasurement.IsValid)
            {
                continue;
            }

            // Get unclipped position
            var unclippedCategoryPosition = space.CategoryAxis.GetUnclippedPosition(columnIndex);

            if (unclippedCategoryPosition is null)
            {
                continue;
            }

            var totalLabelAnchorPoint = HorizontalAnchorPoint.Center;

            // Edge categories anchor their total labels inward. Index 0 gets Left, the index one
            // below the length of the processed array gets Right, and all others get Center. A
            // single category gets Left, because the first check wins.
            if (columnIndex == 0)
            {
                totalLabelAnchorPoint = HorizontalAnchorPoint.Left;
            }
            else if (columnIndex + 1 == categoriesByPosition.Length)
            {
                totalLabelAnchorPoint = HorizontalAnchorPoint.Right;
            }

            (container, clippingTracker) = CalculatePointsForCategory(space, unclippedCategoryPosition, category, container, totalLabelAnchorPoint, clippingTracker);
        }

        return (container, clippingTracker);
    }

    /// <inheritdoc />
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        // Both bounds start at zero, so the returned range always includes zero.
        double max = 0;
        double min = 0;

        foreach (var category in vector.Categories)
        {
            // Null values count as zero, and the total uses absolute values. Values 3 and -1 give
            // a total of 4, so the running sum goes to 0.75 and then 0.5, giving max 0.75 and min
            // 0.
            var total = category.DataPoints.Sum(x => Math.Abs(x.DataPoint.GetValueOrDefault()));
            double sum = 0;

            foreach (var dataPoint in category.DataPoints)
            {
                if (!dataPoint.DataPoint.HasValue || total.IsCloseTo(0))
                {
                    continue;
                }

                sum += dataPoint.DataPoint.Value / total;
                min = Math.Min(min, sum);
                max = Math.Max(max, sum);
            }
        }

        // When every category is empty or all zero, the range falls back to 0 to 1, so the axis is
        // never empty.
        if (max.IsCloseTo(0) && min.IsCloseTo(0))
        {
            max = 1;
        }

        return (min, max);
    }

    /// <inheritdoc />
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        // This component reserves no extra space for auxiliaries.
        return new(0, 0);
    }

    /// <summary>
    /// The arguments are pixel positions, with min being the bottom edge and max the top edge, and
    /// positions grow downward. A point above the top is clipped at Maximum and a point below the
    /// bottom at Minimum.
    /// </summary>
    private static ClippingLocation CalculateClipping(double yPosition, double min, double max)
    {
        if (yPosition < max - c_clippingThreshold)
        {
            return ClippingLocation.Maximum;
        }

        if (yPosition > min + c_clippingThreshold)
        {
            return ClippingLocation.Minimum;
        }

        return ClippingLocation.None;
    }

    private static (double Depth, ClippingLocation Clipping) CalculateDataPointLocation(double value, double proportion, double totalHeight, HorizontalCategoricalPlotSpace space, SingleValueStack stack)
    {
        var unclippedPosition = space.ValueAxis.CalculateUnclippedPosition(proportion);

        // The depth is the origin, minus the shares already stacked times the height of a full
        // 100%, minus this point's own share. The stack is pushed only after this, so the mark
        // counts only the points before this one.
        var unclippedDepth = space.Origo.Y - (stack.Mark * totalHeight) - unclippedPosition;
        var clipping = CalculateClipping(unclippedDepth, space.Bounds.Bottom, space.Bounds.Top);

        if (value >= 0)
        {
            stack.Push(proportion);
        }
        else
        {
            stack.Push(-proportion);
        }

        return (unclippedDepth, clipping);
    }

    private static (ValuePointContainerStacked<AreaPoint> Container, ClippingTracker ClippingTracker) CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, ClippedPosition categoryPosition, CategoryStacked100 category, ValuePointContainerStacked<AreaPoint> container, HorizontalAnchorPoint totalLabelAnchor, ClippingTracker clippingTracker)
    {
        // An empty category adds nothing, which also keeps the DataPoints[0] access below in
        // range.
        if (!category.DataPoints.Any())
        {
            return (container, clippingTracker);
        }

        var totalValue = category.DataPoints.Sum(v => Math.Abs(v.DataPoint.GetValueOrDefault()));

        var valueAxis = space.ValueAxis;

        var stack = new SingleValueStack();

        var totalUnclippedPosition = space.ValueAxis.CalculateUnclippedPosition(1);

        var value = 0d;
        // The value is 0, so the proportion is 0 whether or not the total is zero, and this point
        // lands on the baseline.
        var proportion = totalValue.IsCloseTo(0) ? 0 : value / totalValue;

        var (unclippedPosition, clipping) = CalculateDataPointLocation(value, proportion, totalUnclippedPosition, space, stack);

        // This invisible baseline point has no marker and no label, and uses series index -1 and
        // position -1.
        var initialStyle = new AreaPlotElementStyle(Colors.Transparent, MarkerKind.None, Colors.Transparent, 0u, 0u, 4);

        var initialPoint = new AreaPoint(new Point(categoryPosition.Position, unclippedPosition), initialStyle, null,
            clipping, categoryPosition.ClippingLocation, category.Index, -1, -1, category.DataPoints[0].SeriesSyntaxNodePath, 0.0);

        if (clipping is not ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(clipping);
        }

        container.Add(initialPoint);

        // Counts only points with an area style, so skipped points leave no gaps in the positions.
        var positionInCategory = 0;

        foreach (var dataPoint in category.DataPoints)
        {
            if (dataPoint.Style is not AreaPlotElementStyle style)
            {
                continue;
            }

            var pointValue = dataPoint.DataPoint.GetValueOrDefault();

            var pointProportion = totalValue.IsCloseTo(0) ? 0 : pointValue / totalValue;

            // Visibility is computed before CalculateDataPointLocation pushes the stack, so it
            // sees the mark below this point.
            var isLabelVisible = LabelIsVisible(pointProportion, stack.Mark, valueAxis, dataPoint.CategoryIndex, space.CategoryAxis);

            var (pointUnclippedPosition, pointClipping) = CalculateDataPointLocation(pointValue, pointProportion, totalUnclippedPosition, space, stack);

            if (pointClipping is not ClippingLocation.None)
            {
                clippingTracker.RegisterClipping(pointClipping);
            }

            var label = isLabelVisible ? dataPoint.Label : null;
            var dataPointPoint = new AreaPoint(new Point(categoryPosition.Position, pointUnclippedPosition), style,
                label,
                pointClipping, categoryPosition.ClippingLocation, dataPoint.CategoryIndex, dataPoint.SeriesIndex, positionInCategory, dataPoint.SeriesSyntaxNodePath, pointValue);

            container.Add(dataPointPoint);

            positionInCategory++;
        }

        //////Total Label

        var totalDepth = stack.Mark * totalUnclippedPosition;
        // Dividing by the axis resolution turns the stack-top depth back into a value, which is
        // then checked against the axis range with the same tolerance.
        var totalValueAtDepth = totalDepth / valueAxis.Resolution;

        if (category.PositiveTotalChartLabel is not null &&
            totalValueAtDepth < valueAxis.MaxValue + c_clippingThreshold &&
            totalValueAtDepth > valueAxis.MinValue - c_clippingThreshold)
        {
            var label = category.PositiveTotalChartLabel;

            if (label is not null &&
                (space.CategoryAxis is not IContinuousCategoryAxis continuousCategoryAxis ||
                continuousCategoryAxis.CategoryIsInBounds(category.Index)))
            {
                var labelSize = label.Size;

                var baselineDepth = space.Origo.Y - totalDepth;
                // The label sits above the stack top with a margin: a baseline at 100 and a label
                // 12 high give Y = 100 - 2 - 12 = 86.
                var totalY = baselineDepth - c_totalLabelMargin - labelSize.Height;
                
                // Center centers the label on the category, Right ends it there, and Left (the
                // default arm) starts it there.
                var positionX = totalLabelAnchor switch
                {
                    HorizontalAnchorPoint.Center => categoryPosition.Position - (labelSize.Width / 2d),
                    HorizontalAnchorPoint.Right => categoryPosition.Position - labelSize.Width,
                    _ => categoryPosition.Position
                };
                var totalLocation = new Rectangle(positionX, totalY, labelSize.Width, labelSize.Height);

                // A manual relative offset moves the label, and the anchoring keeps it tied to the
                // top of the stack at the category position.
                if (label.LabelPlacement is LabelPlacementManualRelative relativePlacement)
                {
                    totalLocation = totalLocation.Offset(relativePlacement.Offset);

                    var drawingLocation = new Point(categoryPosition.Position, baselineDepth);

                    var anchoring = LabelAnchoring.Create(drawingLocation, totalLocation, autoManage: true);

                    var mapElement = LabelMapElement.Create(label, totalLocation).WithAnchoring(anchoring);

                    container.Add(mapElement);
                }
                else
                {
                    container.Add(LabelMapElement.Create(label, totalLocation));
                }
            }
        }

        return (container, clippingTracker);
    }

    private static CategoryStacked100[] GetDataPointPositionsByCategory(CategoryStacked100[] categories, CategoryStreak? streak)
    {
        if (streak is null)
        {
            return categories;
        }

        // A streak takes a contiguous slice: start 2 with count 3 gives categories 2, 3 and 4. An
        // index past the array end throws.
        return Enumerable.Range(streak.StartCategoryIndex, streak.CategoryCount)
            .Select(x => categories[x]).ToArray();
    }

    private static IPlotArrangeMap LayoutFullSeriesLabels(
        IPlotArrangeMap map,
        ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments,
        PlotVectorHorizontal vector,
        HorizontalCategoricalPlotSpace space,
        AreaPlotMapElement areaMapElement)
    {
        // Zip stops at the shorter of the two sequences. Series with no segments or no label are
        // dropped.
        return seriesSegments
            .Zip(vector.Series, (a, b) => (Points: a, b.Label))
            .Where(x => x.Points.Any() && x.Label is not null)
            .Select(x => PlaceFullSeriesLabelHorizontal(x.Points, x.Label, space, areaMapElement))
            .OrderByDescending(x => x.Bounds.Y)
            .Aggregate(map, (a, x) =>
            {
                if (!x.IsManual)
                {
                    // Manual labels keep their position, while automatic ones are moved up just
                    // far enough to clear the label elements already in the map.
                    x = x.Offset(a.OffsetToAvoidCollisions(Up, b => b is LabelMapElement, x.Bounds));
                }

                return a.Add(x);
            });
    }
}
