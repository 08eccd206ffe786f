/*
 * Lays out a horizontal stacked area chart. Each category's values are stacked from a baseline
 * point into cumulative positions, done once per category streak when the axis has streaks,
 * otherwise once for all categories. The local ArrangeMapPart then passes the arrange map through
 * a fixed chain: area element, markers, axis clipping, series labels, point maps, full-series
 * labels, total labels and auxiliaries. The order matters because collision steps only see
 * elements that are already in the map. CalculateAuxiliaryHeight separately measures how much room
 * the stack extremes and their total labels need beyond the value axis range.
 */
using System.Collections.Immutable;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Holds no state; callers use the shared Instance, since the constructor is private.
/// </summary>
public sealed class AreaStackedHorizontalPlotComponent : IPlotVectorComponent, IPlotValueProvider, IAuxiliaryProviderHorizontal
{
    /// <summary>
    /// Tolerance used when comparing stack totals with the axis bounds, so a total equal to the min
    /// or max up to floating error still counts as in range.
    /// </summary>
    private const double c_clippingThreshold = 0.000001D;
    /// <summary>
    /// Gap between the stack top and its total label; the same margin is passed to the total label
    /// height calculation so layout and spacing agree.
    /// </summary>
    private const double c_totalLabelMargin = 2.0D;
    public static readonly AreaStackedHorizontalPlotComponent Instance = new AreaStackedHorizontalPlotComponent();
    private AreaStackedHorizontalPlotComponent() { }

    /// <summary>
    /// Vectors that are not categorical pass through unchanged. A cluster of two or more
    /// auxiliaries is only handled when its first member is a stacked value jump. Single
    /// auxiliaries are dispatched by type, and any other type leaves the map as it is.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(
        IPlotArrangeMap arrangeMap,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage,
        ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector categoricalVector)
        {
            return arrangeMap;
        }

        foreach (IEnumerable<IPlotAuxiliary> cluster in AuxiliaryModule.OrderAndClusterAuxiliaries(categoricalVector))
        {
            // The null-forgiving operator relies on every cluster holding at least one auxiliary.
            IPlotAuxiliary first = cluster.FirstOrDefault()!;
            // Skip(1).Any() tests for two or more members without counting the whole cluster.
            bool isCluster = cluster.Skip(1).Any();

            if (isCluster)
            {
                arrangeMap = first switch
                {
                    StackedValueJumpAuxiliary => StackedValueJumpHorizontalComponent.Instance.ArrangeCluster(cluster, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap,
                };
                continue;
            }

            arrangeMap = first switch
            {
                StackedValueJumpAuxiliary x =>
                    StackedValueJumpHorizontalComponent.Instance.Arrange(x, plotPackage, vectorPackage, arrangeMap),
                LevelDifferenceAuxiliary x =>
                    LevelDifferenceHorizontalComponent.FromAreaPoint(valuePoints).Arrange(x, plotPackage, vectorPackage, arrangeMap),
                StackedCagrAuxiliary x =>
                    AreaCagrHorizontalComponent.Instance.Arrange(x, plotPackage, vectorPackage, arrangeMap),
                ValueLineAuxiliary x =>
                    ValueLineHorizontalComponent.Instance.Arrange(x, plotPackage, vectorPackage, arrangeMap),
                _ => arrangeMap,
            };
        }

        return arrangeMap;
    }

    /// <summary>
    /// Cast throws if any category is not a CategoryStacked. Categories with invalid cell guides or
    /// without an unclipped axis position are skipped entirely, and clipping from all points is
    /// gathered into one tracker.
    /// </summary>
    private static (ValuePointContainerStacked<AreaPoint> ValuePoints, ClippingTracker Clipping) CalculateAllDataPoints(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space, CategoryStreak? streak, IMatrixInfoProvider info)
    {
        var valuePoints = new ValuePointContainerStacked<AreaPoint>(ValuePointOrderingMode.PositionX);
        CategoryStacked[] categories = vector.Categories.Cast<CategoryStacked>().ToArray();
        var clippingTracker = new ClippingTracker();
        CategoryStacked[] categoriesToplot = GetDataPointPositionsByCategory(categories, streak);

        foreach (CategoryStacked c in categoriesToplot)
        {
            int categoryIndex = c.Index;
            double left = info.GetColumnLeft(categoryIndex);
            // The right edge comes from the last column the category spans; for index 3 with span
            // 2 it is the right edge of column 4, and with span 1 it is column 3's own right edge.
            double right = info.GetColumnRight(categoryIndex + c.ChartDirectionSpan - 1);
            var guides = new HorizontalCellGuides(left, right, c.Margin);

            // The guides are only used to reject categories whose cell is unusable.
            if (!guides.IsValid)
            {
                continue;
            }

            ClippedPosition? categoryPosition = space.CategoryAxis.GetUnclippedPosition(categoryIndex);
            if (categoryPosition == null)
            {
                continue;
            }

            // The first plotted category gets a left-anchored total label and the last a
            // right-anchored one, so those labels do not overhang the outer edges. With a single
            // category the first branch wins and it is Left.
            HorizontalAnchorPoint totalLabelAnchor = HorizontalAnchorPoint.Center;
            if (categoryIndex == categoriesToplot[0].Index)
            {
                totalLabelAnchor = HorizontalAnchorPoint.Left;
            }
            else if (categoryIndex == categoriesToplot[^1].Index)
            {
                totalLabelAnchor = HorizontalAnchorPoint.Right;
            }

            CalculatePointsForCategory(space, categoryPosition, c, valuePoints, totalLabelAnchor, clippingTracker);
        }

        return (valuePoints, clippingTracker);
    }

    /// <summary>
    /// Adds a baseline point at the empty stack mark, then one point per area-styled data point at
    /// the cumulative value, and finally a total label above the stack when the total lies within
    /// the axis range.
    /// </summary>
    private static void CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, ClippedPosition categoryPosition, CategoryStacked category, ValuePointContainerStacked<AreaPoint> container, HorizontalAnchorPoint totalLabelAnchor, ClippingTracker clippingTracker)
    {
        if (category.DataPoints.IsEmpty())
        {
            return;
        }

        var stack = new SingleValueStack();

        (double startY, ClippingLocation startClipping) = space.ValueClippedPosition(stack.Mark);
        var startPoint = new AreaPoint(
            new Point(categoryPosition.Position, startY),
            AreaPlotElementStyle.Empty,
            null,
            startClipping,
            categoryPosition.ClippingLocation,
            category.Index,
            -1,
            -1,
            category.DataPoints[0].SeriesSyntaxNodePath,
            0D);
        if (startClipping != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(startClipping);
        }
        container.Add(startPoint);

        int clusterIndex = 0;

        foreach (ChartDataPoint chartDataPoint in category.DataPoints)
        {
            // Points without an area style get no point and no push, and do not advance
            // clusterIndex.
            if (chartDataPoint.Style is not AreaPlotElementStyle style)
            {
                continue;
            }

            // A missing value is read as the type's default, zero, so its point sits on the
            // previous stack top.
            double originalValue = chartDataPoint.DataPoint.GetValueOrDefault();

            // Label visibility is judged with the mark before this value is added, that is, from
            // the bottom of this value's band.
            bool showLabel = SeriesLabelModule.LabelIsVisible(originalValue, stack.Mark, space.ValueAxis,
                chartDataPoint.CategoryIndex, space.CategoryAxis);

            // Position of the cumulative top: values 3 then 5 give tops at 3 and 8. It is
            // unclipped; clipping is recorded separately.
            double y = space.ValueUnclippedPosition(stack.Mark + originalValue);

            ClippingLocation clipping = space.ValueAxis.CalculateClippingLocation(stack.Mark + originalValue);
            if (clipping != ClippingLocation.None)
            {
                clippingTracker.RegisterClipping(clipping);
            }

            ChartLabel? seriesLabel = showLabel ? chartDataPoint.Label : null;

            var point = new AreaPoint(
                new Point(categoryPosition.Position, y),
                style,
                seriesLabel,
                clipping,
                categoryPosition.ClippingLocation,
                chartDataPoint.CategoryIndex,
                chartDataPoint.SeriesIndex,
                clusterIndex,
                chartDataPoint.SeriesSyntaxNodePath,
                originalValue);
            container.Add(point);

            // Pushing after the point is built keeps stack.Mark at the band's bottom for the
            // visibility and position calculations above.
            stack.Push(chartDataPoint.DataPoint.GetValueOrDefault());
            clusterIndex++;
        }

        IValueAxis valueAxis = space.ValueAxis;
        // The total label is only placed when the final stack top lies inside the value axis
        // range, widened by the clipping threshold.
        if (category.PositiveTotalChartLabel != null &&
            stack.Mark < valueAxis.MaxValue + c_clippingThreshold &&
            stack.Mark > valueAxis.MinValue - c_clippingThreshold)
        {
            ChartLabel? total = category.PositiveTotalChartLabel;
            if (total != null &&
                (space.CategoryAxis is not IContinuousCategoryAxis cont || cont.CategoryIsInBounds(category.Index)))
            {
                var totalSize = total.Size;
                double totalY = space.ValueUnclippedPosition(stack.Mark);
                // The label is shifted from the stack top by its own height plus the margin.
                double labelY = totalY - totalSize.Height - c_totalLabelMargin;

                // With position 100 and width 40, Center gives 80, Right gives 60, and Left (the
                // default) gives 100.
                double labelX = totalLabelAnchor switch
                {
                    HorizontalAnchorPoint.Center => categoryPosition.Position - totalSize.Width / 2D,
                    HorizontalAnchorPoint.Right => categoryPosition.Position - totalSize.Width,
                    _ => categoryPosition.Position,
                };

                var totalBounds = new Rectangle(labelX, labelY, totalSize.Width, totalSize.Height);

                LabelMapElement totalLabel;
                // A manual relative placement moves the bounds by the stored offset and anchors
                // the label to the stack top point it was moved from.
                if (total.LabelPlacement is LabelPlacementManualRelative mr)
                {
                    totalBounds = totalBounds.Offset(mr.Offset);

                    var anchoring = LabelAnchoring.Create(new Point(categoryPosition.Position, totalY), totalBounds, true);
                    totalLabel = LabelMapElement.Create(total, totalBounds).WithAnchoring(anchoring);
                }
                else
                {
                    totalLabel = LabelMapElement.Create(total, totalBounds);
                }

                container.Add(totalLabel);
            }
        }
    }

    /// <summary>
    /// Skips the container's first series and adds markers only for points whose value is not
    /// clipped and whose style asks for a marker; NodeKey is assumed non-null.
    /// </summary>
    private static IPlotArrangeMap CreateMarkers(IPlotArrangeMap arrangeMap, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        foreach (SeriesData<AreaPoint> series in valuePoints.Series.Skip(1))
        {
            foreach (AreaPoint point in series.Values)
            {
                if (point.ValueClipping == ClippingLocation.None &&
                    point.Style.MarkerKind != MarkerKind.None)
                {
                    arrangeMap = arrangeMap.Add(new AreaMarkerMapElement(point.Location, point.Style, point.NodeKey!));
                }
            }
        }

        return arrangeMap;
    }

    private static CategoryStacked[] GetDataPointPositionsByCategory(CategoryStacked[] categories, CategoryStreak? streak)
    {
        if (streak == null)
        {
            return categories;
        }

        // Takes the streak's consecutive categories by array position, which assumes the array
        // order matches the streak's category indexes.
        return Enumerable.Range(streak.StartCategoryIndex, streak.CategoryCount).Select(x => categories[x]).ToArray();
    }

    /// <summary>
    /// Pairs each series' segments with that series' label by position and drops series without
    /// segments or label. Labels are placed from the largest Y down. Each non-manual label is moved
    /// up until it no longer collides with any label already in the map, including ones placed just
    /// before it.
    /// </summary>
    private static IPlotArrangeMap LayoutFullSeriesLabels(
        IPlotArrangeMap map,
        ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments,
        PlotVectorHorizontal vector,
        HorizontalCategoricalPlotSpace space,
        AreaPlotMapElement areaElement)
    {
        return seriesSegments
            .Zip(vector.Series, (seg, s) => (Segments: seg, Label: s.Label))
            .Where(x => x.Segments.Any() && x.Label != null)
            .Select(x => FullSeriesLabelModule.PlaceFullSeriesLabelHorizontal(x.Segments, x.Label!, space, areaElement))
            .OrderByDescending(x => x.Bounds.Y)
            .Aggregate(map, (a, label) =>
            {
                if (!label.IsManual)
                {
                    Vector offset = CollisionModule.OffsetToAvoidCollisions(a, Vector.Up, x => x is LabelMapElement, label.Bounds);
                    label = label.Offset(offset);
                }

                return a.Add(label);
            });
    }

    /// <summary>
    /// Any other space or vector kind returns the package unchanged.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        IPlotSpace space = vectorPackage.Space;
        if (space is not HorizontalCategoricalPlotSpace horizontalSpace)
        {
            return vectorPackage;
        }

        IPlotVector plotVector = vectorPackage.PlotVector;
        if (plotVector is not PlotVectorHorizontal vector)
        {
            return vectorPackage;
        }

        PlotGuides guides = new PlotGuides(
            horizontalSpace.Bounds.Bottom,
            horizontalSpace.Origo.Y,
            horizontalSpace.Bounds.Top,
            PlotCutAway.FromSpace(horizontalSpace));

        // Computed once and shared by every streak's area series.
        double originThickness = AxisModule.GetOriginThickness(guides, vector.CategoryAxis, vector.OrigoLine);

        IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;

        // With a CategoryAxis each streak is arranged as its own part, so areas and labels are
        // built per streak; otherwise all categories form one part.
        if (horizontalSpace.CategoryAxis is CategoryAxis categoryAxis)
        {
            foreach (CategoryStreak streak in categoryAxis.Streaks.CategoryStreaks)
            {
                arrangeMap = ArrangeMapPart(arrangeMap, streak);
            }
        }
        else
        {
            arrangeMap = ArrangeMapPart(arrangeMap, null);
        }

        return vectorPackage with { ArrangeMap = arrangeMap };

        // Captures vector, horizontalSpace, originThickness, plotPackage and vectorPackage. It
        // threads the map through each step, so total labels are pushed only after point maps and
        // full-series labels are already present.
        IPlotArrangeMap ArrangeMapPart(IPlotArrangeMap arrangeMap, CategoryStreak? streak)
        {
            (ValuePointContainerStacked<AreaPoint> valuePoints, ClippingTracker clipping) = CalculateAllDataPoints(vector, horizontalSpace, streak, plotPackage.Info);

            ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments = AreaModule.CreateSeries(
                valuePoints,
                horizontalSpace,
                originThickness,
                ChartDirection.Horizontal);

            var areaElement = new AreaPlotMapElement(seriesSegments, valuePoints, horizontalSpace.Bounds);
            arrangeMap = arrangeMap.Add(areaElement);

            // Create markers.
            arrangeMap = CreateMarkers(arrangeMap, valuePoints);

            // Axis clipping.
            arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clipping, horizontalSpace.Bounds);

            // Series labels.
            IPlotArrangeMap seriesBreakMap = SeriesLabelModule.CreateHorizontalAreaSeriesLabels(valuePoints, vector.GetAxisBreakVisuals(), plotPackage.Info);
            arrangeMap = arrangeMap.Merge(seriesBreakMap);

            // Merge normal point maps.
            arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

            // Full series labels.
            arrangeMap = LayoutFullSeriesLabels(arrangeMap, seriesSegments, vector, horizontalSpace, areaElement);

            // Total labels.
            arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

            // Auxiliaries.
            arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

            // Auxiliary shapes.
            arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);

            return arrangeMap;
        }
    }

    /// <summary>
    /// Works in scaled units (value times resolution), starting from the axis min and max. Each
    /// category whose stacked extreme is not clipped extends the extremes and the label floors by
    /// the total label height. The result is the extra space needed below and above. Example: axis
    /// max 10, resolution 5 gives maxTop 50; a category top of 10 with label height 12 gives a
    /// floor of 62, so top is 12.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        double minTop, minTopFloor;
        minTop = minTopFloor = axis.MinValue * axis.Resolution;

        double maxTop, maxTopFloor;
        maxTop = maxTopFloor = axis.MaxValue * axis.Resolution;

        foreach (var category in vector.Categories.Cast<CategoryStacked>())
        {
            // the area plot's min & max with total labels in mind

            (double minValue, double maxValue) = PlotComponentResources.CalculateStackedMinMax(category);

            // Written as a negated comparison, so a NaN extreme is still treated as in range.
            if (!(minValue < axis.MinValue - c_clippingThreshold))
            {
                double y = minValue * axis.Resolution;
                double labelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel, c_totalLabelMargin);
                double labelY = y - labelHeight;

                minTop = Math.Min(minTop, y);
                minTopFloor = Math.Min(minTopFloor, labelY);
            }

            if (!(maxValue > axis.MaxValue + c_clippingThreshold))
            {
                double y = maxValue * axis.Resolution;
                double labelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel, c_totalLabelMargin);
                double labelY = y + labelHeight;

                maxTop = Math.Max(maxTop, y);
                maxTopFloor = Math.Max(maxTopFloor, labelY);
            }
        }

        // Clamped at zero so a case with no label overhang never yields negative spacing.
        double bottom = Math.Max(0, minTop - minTopFloor);
        double top = Math.Max(0, maxTopFloor - maxTop);

        return new AuxiliarySpacing(bottom, top);
    }

    /// <summary>
    /// Uses the same stacked min/max helper as the per-category loop above, so axis range and
    /// spacing agree.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector) => PlotComponentResources.CalculateStackedMinMax(vector);
}
