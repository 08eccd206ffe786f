/*
 * Lays out a horizontal 100%-stacked area plot: each category's values are turned into shares of
 * that category's absolute total, and those shares are stacked along the value axis. Arrange runs
 * one pass per category streak, or one pass over all categories when the category axis is not a
 * CategoryAxis. Each pass computes the points (a zero baseline point plus one point per styled
 * data point in each category) and collects total labels in the same container. It then adds the
 * area element, markers, clipping indicators, series labels, full-series labels and auxiliaries to
 * the arrange map. CalculateMinMax supplies the value-axis range from the same running shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Horizontal-collection plot component for the 100%-stacked area. Works on
/// <see cref="PlotVectorHorizontal"/> and <see cref="HorizontalCategoricalPlotSpace"/> and
/// uses the <see cref="HorizontalCategoricalPlotSpace.ValueAxis"/> axis directly.
/// </summary>
public sealed class Stacked100AreaHorizontalPlotComponent : IPlotVectorComponent, IPlotValueProvider, IAuxiliaryProviderHorizontal
{
    /// <summary>
    /// The single shared instance; the constructor is private, so callers use this instance.
    /// </summary>
    public static readonly Stacked100AreaHorizontalPlotComponent Instance = new();

    /// <summary>
    /// Tolerance used both for pixel positions in CalculateClipping and for axis values in the
    /// total-label range check, so points exactly on a bound are not reported as clipped.
    /// </summary>
    private const double c_clippingThreshold = 1e-6;
    /// <summary>
    /// Gap in pixels between the top of the stack and the bottom edge of the total label.
    /// </summary>
    private const double c_totalLabelMargin = 2d;
    private Stacked100AreaHorizontalPlotComponent() { }

    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        // Non-categorical vectors have no auxiliaries to place, so the map is passed through
        // unchanged.
        if (vectorPackage.PlotVector is not ICategoricalPlotVector categoricalPlotVector)
        {
            return arrangeMap;
        }

        var orderedAux = AuxiliaryModule.OrderAndClusterAuxiliaries(categoricalPlotVector);
        foreach (var aux in orderedAux)
        {
            // Only the first auxiliary of each ordered cluster is dispatched; an empty cluster
            // gives null, which falls to the default arm and leaves the map as it is.
            IPlotAuxiliary a = aux.FirstOrDefault();
            arrangeMap = a switch
            {
                ValueLineAuxiliary valueLineAuxiliary => ValueLineHorizontalComponent.Instance.Arrange(valueLineAuxiliary, plotPackage, vectorPackage, arrangeMap),
                LevelDifferenceAuxiliary levelDifferenceAuxiliary => LevelDifferenceHorizontalComponent.FromAreaPoint(valuePoints).Arrange(levelDifferenceAuxiliary, plotPackage, vectorPackage, arrangeMap),
                _ => arrangeMap,
            };
        }

        // Replaces the container's label map with the map that now includes the auxiliaries.
        valuePoints.ApplyLabelMapChange(_ => arrangeMap);
        return arrangeMap;
    }

    private static IPlotArrangeMap ArrangeMarkers(IPlotArrangeMap arrangeMap, ValuePointContainerStacked<AreaPoint> valuePoints)
    {
        // The first series of the container is skipped; markers are added only for points inside
        // the value range whose style asks for a marker.
        foreach (var sd in valuePoints.Series.Skip(1))
        {
            foreach (var ap in sd.Values)
            {
                if (ap.ValueClipping == ClippingLocation.None && ap.Style.MarkerKind != MarkerKind.None)
                {
                    arrangeMap = arrangeMap.Add(new AreaMarkerMapElement(ap.Location, ap.Style, ap.NodeKey));
                }
            }
        }

        return arrangeMap;
    }

    /// <summary>
    /// Calculates per-data-point geometry for the 100%-stacked area.
    /// </summary>
    private static (ValuePointContainerStacked<AreaPoint>, ClippingTracker) CalculateAllDataPoints(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space, CategoryStreak? streak, IMatrixInfoProvider info)
    {
        // Points are kept ordered by their X position.
        var valuePoints = new ValuePointContainerStacked<AreaPoint>(ValuePointOrderingMode.PositionX);
        // The cast assumes every category of a 100%-stacked vector is a CategoryStacked100 and
        // throws otherwise.
        var categories = vector.Categories.Cast<CategoryStacked100>().ToArray();
        var clippingTracker = new ClippingTracker();
        var dataPointsPerCategory = GetDataPointPositionsByCategory(categories, streak);
        for (int i = 0; i < dataPointsPerCategory.Length; i++)
        {
            var category = dataPointsPerCategory[i];
            int columnIndex = category.Index;
            double startOfColumn = info.GetColumnLeft(columnIndex);
            // A category can span several columns: with index 2 and span 3, the guides run from
            // the left of column 2 to the right of column 4.
            double endOfColumn = info.GetColumnRight(columnIndex + category.ChartDirectionSpan - 1);
            var columnGuides = new HorizontalCellGuides(startOfColumn, endOfColumn, category.Margin);
            // Categories with invalid guides or no category-axis position get no points and no
            // total label.
            if (columnGuides.IsValid == false)
            {
                continue;
            }

            var categoryPosition = space.CategoryAxis.GetUnclippedPosition(columnIndex);
            if (categoryPosition is null)
            {
                continue;
            }

            // The first category of the streak anchors its total label to the left and the last to
            // the right.
            HorizontalAnchorPoint anchor = HorizontalAnchorPoint.Center;
            // With a single category, the first check wins and the label anchors left.
            if (columnIndex == dataPointsPerCategory[0].Index)
            {
                anchor = HorizontalAnchorPoint.Left;
            }
            else if (columnIndex == dataPointsPerCategory[^1].Index)
            {
                anchor = HorizontalAnchorPoint.Right;
            }

            (valuePoints, clippingTracker) = CalculatePointsForCategory(space, categoryPosition, category, valuePoints, anchor, clippingTracker);
        }

        return (valuePoints, clippingTracker);
    }

    private static ClippingLocation CalculateClipping(double yPosition, double min, double max)
    {
        // Screen Y grows downwards, so a point above the top bound is Maximum and one below the
        // bottom bound is Minimum; with Top 10 and Bottom 110, Y 5 is Maximum, Y 115 is Minimum
        // and Y 10.0000005 is None.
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

    private static (double, ClippingLocation) CalculateDataPointLocation(double value, double proportion, double totalHeight, HorizontalCategoricalPlotSpace space, SingleValueStack stack)
    {
        // The stack mark is read before this point's proportion is pushed. The Y position
        // therefore combines the earlier points' mark, scaled by the full-range height, with this
        // proportion's own axis offset; the push then advances the mark for the next point.
        double unclippedOffset = ValueAxisExtensions.CalculateUnclippedPosition(space.ValueAxis, proportion);
        double yPosition = space.Origo.Y - stack.Mark * totalHeight - unclippedOffset;
        var clipping = CalculateClipping(yPosition: yPosition, min: space.Bounds.Bottom, max: space.Bounds.Top);

        // The proportion already carries the sign of the raw value, so negative values lower the
        // mark instead of raising it.
        if (value >= 0)
        {
            stack.Push(proportion);
        }
        else
        {
            stack.Push(proportion);
        }

        return (yPosition, clipping);
    }

    private static (ValuePointContainerStacked<AreaPoint>, ClippingTracker) CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, ClippedPosition categoryPosition, CategoryStacked100 category, ValuePointContainerStacked<AreaPoint> container, HorizontalAnchorPoint totalLabelAnchor, ClippingTracker clippingTracker)
    {
        // An empty category adds nothing, not even the baseline point.
        if (category.DataPoints.Length == 0)
        {
            return (container, clippingTracker);
        }

        // Shares use the sum of absolute values, with nulls counted as zero: values 30, -10 and 60
        // give a total of 100 and proportions 0.3, -0.1 and 0.6; a total close to zero makes every
        // proportion 0.
        double totalValues = category.DataPoints.Sum(v => Math.Abs(v.DataPoint.GetValueOrDefault()));
        IValueAxis valueAxis = space.ValueAxis;

        var stack = new SingleValueStack();
        // Pixel offset of the value 1 on the value axis, i.e. the height of a full 100% stack;
        // stack marks are multiplied by it.
        double valueTargetLocation = ValueAxisExtensions.CalculateUnclippedPosition(space.ValueAxis, 1);
        double startValue = 0;
        var proportion = totalValues.IsCloseTo(0) ? 0 : startValue / totalValues;
        // Baseline point at proportion 0 with an empty style, no label and series index -1; it
        // pushes 0, so the stack mark is unchanged.
        var (yPosition, clipping) = CalculateDataPointLocation(startValue, proportion, valueTargetLocation, space, stack);

        var dataPoint = new AreaPoint(
            new Point(categoryPosition.Position, yPosition),
            AreaPlotElementStyle.Empty,
            null!,
            clipping,
            categoryPosition.ClippingLocation,
            category.Index,
            -1,
            -1,
            category.DataPoints[0].SeriesSyntaxNodePath,
            0);

        if (clipping != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(clipping);
        }

        container.Add(dataPoint);

        int seriesPointNumber = 0;
        foreach (var cdp in category.DataPoints)
        {
            // Data points without an area style are skipped entirely, so they neither move the
            // stack nor take a series point number.
            if (cdp.Style is not AreaPlotElementStyle style)
            {
                continue;
            }

            var value = cdp.DataPoint.GetValueOrDefault();
            proportion = totalValues.IsCloseTo(0) ? 0 : value / totalValues;

            // Visibility is decided before the location call because it needs the stack mark from
            // before this point's push.
            bool labelIsVisible = SeriesLabelModule.LabelIsVisible(proportion, stack.Mark, valueAxis, cdp.CategoryIndex, space.CategoryAxis);
            (yPosition, clipping) = CalculateDataPointLocation(value, proportion, valueTargetLocation, space, stack);
            if (clipping != ClippingLocation.None)
            {
                clippingTracker.RegisterClipping(clipping);
            }

            ChartLabel ll = labelIsVisible ? cdp.Label : null!;
            var point = new AreaPoint(
                new Point(categoryPosition.Position, yPosition),
                style,
                ll,
                clipping,
                categoryPosition.ClippingLocation,
                cdp.CategoryIndex,
                cdp.SeriesIndex,
                seriesPointNumber,
                cdp.SeriesSyntaxNodePath,
                value);

            container.Add(point);
            // Counts only the points actually added, so the numbers stay consecutive when
            // styled-less points are skipped.
            seriesPointNumber++;
        }

        // The positive total label sits above the top of the stack, separated by a small margin.
        double stackToValue = stack.Mark * valueTargetLocation;
        // Converts the stack top back from pixels by the axis resolution so it can be compared
        // with the axis MinValue and MaxValue; a stack top outside that range gets no total label.
        double valueProportion = stackToValue / valueAxis.Resolution;

        if (category.PositiveTotalChartLabel is not null &&
            valueProportion < valueAxis.MaxValue + c_clippingThreshold &&
            valueProportion > valueAxis.MinValue - c_clippingThreshold)
        {
            var chartLabel = category.PositiveTotalChartLabel;
            if (chartLabel is not null)
            {
                // On a continuous category axis, the label is also dropped when the category is
                // out of bounds.
                if (space.CategoryAxis is not IContinuousCategoryAxis coa
                    || coa.CategoryIsInBounds(category.Index))
                {
                    var size = chartLabel.Size;
                    double yNorth = space.Origo.Y - stackToValue;
                    // Label bottom sits the margin above the stack top: with Origo.Y 300, stack
                    // top 250 pixels and label height 12, yNorth is 50 and the label top is 36.
                    double yPosition2 = yNorth - c_totalLabelMargin - size.Height;
                    // With width 40 at position 200, Center gives 180, Right gives 160 and Left
                    // (the default arm) gives 200.
                    double xPos = totalLabelAnchor switch
                    {
                        HorizontalAnchorPoint.Center => categoryPosition.Position - (size.Width / 2),
                        HorizontalAnchorPoint.Right => categoryPosition.Position - size.Width,
                        _ => categoryPosition.Position,
                    };
                    var bounds = new Rectangle(xPos, yPosition2, size.Width, size.Height);
                    // A manually offset label is shifted and anchored back to the top of the stack
                    // at the category position.
                    if (chartLabel.LabelPlacement is LabelPlacementManualRelative single)
                    {
                        bounds = bounds.Offset(single.Offset);
                        var anchoring = LabelAnchoring.Create(
                            new Point(categoryPosition.Position, yNorth),
                            bounds,
                            true,
                            null);
                        container.Add(LabelMapElement.Create(chartLabel, bounds).WithAnchoring(anchoring));
                    }
                    else
                    {
                        container.Add(LabelMapElement.Create(chartLabel, bounds));
                    }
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

        // Takes the streak's consecutive categories: start 2 with count 3 gives categories 2, 3
        // and 4. The indices must lie inside the array.
        return Enumerable.Range(streak.StartCategoryIndex, streak.CategoryCount).Select(x => categories[x]).ToArray();
    }

    /// <summary>
    /// Places one full-series label per series that has segments and a label; automatically
    /// placed labels are pushed upwards to avoid colliding with other labels.
    /// </summary>
    private static IPlotArrangeMap LayoutFullSeriesLabels(IPlotArrangeMap map, System.Collections.Immutable.ImmutableArray<System.Collections.Immutable.ImmutableArray<SeriesSegmentData>> seriesSegments, PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space, AreaPlotMapElement areaMapElement)
    {
        // Zip pairs segment lists with series by position and stops at the shorter sequence.
        return seriesSegments.Zip(vector.Series, (a, b) => (a, b.Label))
            .Where(x => x.a.Any() && x.Label is not null)
            .Select(x => FullSeriesLabelModule.PlaceFullSeriesLabelHorizontal(x.a, x.Label, space, areaMapElement))
            .OrderByDescending(x => x.Bounds.Y)
            .Aggregate(map, (a, x) =>
            {
                if (x.IsManual == false)
                {
                    x = x.Offset(CollisionModule.OffsetToAvoidCollisions(a, Vector.Up, b => b is LabelMapElement,
                        x.Bounds));
                }
                return a.Add(x);
            });
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // A space or vector of another type leaves the package unchanged.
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

        // Computed once and shared by every streak pass.
        double originThickness = AxisModule.GetOriginThickness(plotGuides, vector.CategoryAxis, vector.OrigoLine);

        var map = vectorPackage.ArrangeMap;
        if (space.CategoryAxis is CategoryAxis categoryAxis)
        {
            foreach (var streak in categoryAxis.Streaks.CategoryStreaks)
            {
                map = ArrangeStreak(map, streak);
            }
        }
        else
        {
            map = ArrangeStreak(map, null);
        }

        return vectorPackage with { ArrangeMap = map };

        // Local function capturing vector, space, bounds and originThickness; each call lays out
        // one streak (or all categories when streak is null) on top of the given map.
        IPlotArrangeMap ArrangeStreak(IPlotArrangeMap arrangeMap, CategoryStreak? streak)
        {
            var (valuePoints, clippingTracker) = CalculateAllDataPoints(vector, space, streak, plotPackage.Info);

            var axisBreakVisuals = vector.GetAxisBreakVisuals();

            var seriesSegments = AreaModule.CreateSeries(valuePoints, space, originThickness, ChartDirection.Horizontal);

            var areaMapElement = new AreaPlotMapElement(seriesSegments, valuePoints, bounds);
            arrangeMap = arrangeMap.Add(areaMapElement);
            arrangeMap = ArrangeMarkers(arrangeMap, valuePoints);
            arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, bounds);

            var seriesLabelMap = SeriesLabelModule.CreateHorizontalAreaSeriesLabels(valuePoints, axisBreakVisuals, plotPackage.Info);
            arrangeMap = arrangeMap.Merge(seriesLabelMap);

            // The total labels collected in the container during point calculation are merged
            // after the series labels.
            var totalLabelMap = valuePoints.ArrangeMap;
            arrangeMap = arrangeMap.Merge(totalLabelMap);

            // Full-series labels are placed after the series and total labels so that collision
            // avoidance sees them; total labels are then pushed up as the last label step.
            arrangeMap = LayoutFullSeriesLabels(arrangeMap, seriesSegments, vector, space, areaMapElement);
            arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

            // Auxiliaries come after all labels and read the same point container for level
            // differences.
            arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);
            arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);

            return arrangeMap;
        }
    }

    /// <summary>
    /// Returns zero spacing: the 100%-stacked area spans a fixed <c>[0, 1]</c> proportion range,
    /// so no extra room is needed for auxiliaries.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        return new AuxiliarySpacing(0, 0);
    }

    public (double, double) CalculateMinMax(ICategoricalPlotVector vector)
    {
        double max = 0;
        double min = 0;
        // Tracks the running signed share within each category, with the start at 0 included.
        // Values 30, -10 and 60 give running shares 0.3, 0.2 and 0.8, so min 0 and max 0.8; values
        // -50 and 50 give min -0.5 and max 0.
        foreach (var category in vector.Categories)
        {
            double total = category.DataPoints.Sum(x => Math.Abs(x.DataPoint.GetValueOrDefault()));
            double totalValue = 0;
            foreach (var point in category.DataPoints)
            {
                // Null points and categories whose absolute total is close to zero add no share;
                // nulls still count as zero in the total.
                if (point.DataPoint is not null && total.IsCloseTo(0) == false)
                {
                    totalValue += point.DataPoint.Value / total;
                    min = Math.Min(min, totalValue);
                    max = Math.Max(max, totalValue);
                }
            }
        }

        // With no usable data, the range falls back to 0 to 1.
        if (max.IsCloseTo(0) && min.IsCloseTo(0))
        {
            max = 1;
        }

        return (min, max);
    }
}
