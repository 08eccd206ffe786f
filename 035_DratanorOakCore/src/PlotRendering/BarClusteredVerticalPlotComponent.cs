/*
 * Lays out a clustered bar chart in which the value axis runs horizontally and the bars of each
 * category are stacked down the category cell. Arrange computes one rectangle per data point
 * (CalculateAllDataPoints, then CalculatePointsForCategory, then CalculateDataPointLocation),
 * threading one point container and one ClippingTracker through those calls. It then merges the
 * results into the arrange map in a fixed order: points, axis-break visuals, bars, labels,
 * clipping marks and auxiliaries. The other entry points supply the value range, the extra room
 * needed by outside labels, and the axis break, for use before arranging.
 */
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.Rendering;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class BarClusteredVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
{
    /// <summary>
    /// Tolerance used when comparing positions with axis or plot bounds, so a value sitting exactly
    /// on a bound after rounding is not treated as beyond it.
    /// </summary>
    private const double c_clippingThreshold = 0.000001;

    /// <summary>
    /// The class has no instance fields, so one shared instance serves every caller; the private
    /// constructor keeps it the only one.
    /// </summary>
    public static readonly BarClusteredVerticalPlotComponent Instance = new BarClusteredVerticalPlotComponent();

    private BarClusteredVerticalPlotComponent()
    {
    }

    #region IAuxiliaryProvider

    /// <summary>
    /// Works in pixel units (value times resolution) and returns how far outside labels overhang
    /// the low and high ends of the value axis. Each label is measured from its category's cluster
    /// extreme rather than from its own bar. Example: MaxValue 100 and Resolution 2 start the high
    /// extents at 200; a cluster max of 100 with a 30-wide label gives rightX 230, so bottomWidth
    /// is 30.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
    {
        double minLeftX = 0.0;
        double minRightX = 0.0;
        double maxLeftX = 0.0;
        double maxRightX = 0.0;

        // Both extents on each side start at the axis bound, so the final difference counts only
        // the label overhang past that bound.
        minLeftX = minRightX = axis.MinValue * axis.Resolution;
        maxLeftX = maxRightX = axis.MaxValue * axis.Resolution;
        foreach (var series in vector.Categories)
        {
            var (min, max) = PlotComponentResources.CalculateClusteredMinMax(series);

            foreach (var dataPoint in series.DataPoints)
            {
                var label = dataPoint.Label;
                // Only bar-styled points with an outside label can push past the axis; every other
                // point is skipped.
                if (label == null
                    || !(dataPoint.Style is BarPlotElementStyle)
                    || !(label.LabelPlacement is LabelPlacementOutside))
                    continue;

                // A cluster whose extreme lies beyond the axis is clipped, and
                // CalculateDataPointLocation hides outside labels on such bars, so no room is
                // reserved for them.
                if (dataPoint.DataPoint < 0
                    && min >= axis.MinValue - c_clippingThreshold)
                {
                    var leftX = min * axis.Resolution;
                    var size = LabelRenderingResource.CalculateTotalLabelWidth(label, 2);
                    var rightX = leftX - size;
                    minLeftX = Math.Min(minLeftX, leftX);
                    minRightX = Math.Min(minRightX, rightX);
                }

                if (dataPoint.DataPoint >= 0
                    && max <= axis.MaxValue + c_clippingThreshold)
                {
                    var leftX = max * axis.Resolution;
                    var size = LabelRenderingResource.CalculateTotalLabelWidth(label, 2);
                    var rightX = leftX + size;
                    maxLeftX = Math.Max(maxLeftX, leftX);
                    maxRightX = Math.Max(maxRightX, rightX);
                }
            }
        }

        // Clamped at zero so that a label falling inside the axis range never yields negative
        // spacing.
        var topWidth = Math.Max(0, minLeftX - minRightX);
        var bottomWidth = Math.Max(0, maxRightX - maxLeftX);

        return new AuxiliarySpacing(topWidth, bottomWidth);
    }

    #endregion

    #region IPlotComponent

    /// <summary>
    /// Delegates to the shared clustered min/max so the value axis covers the same range that
    /// CalculateAuxiliaryWidth uses for its cluster extremes.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        return PlotComponentResources.CalculateClusteredMinMax(vector);
    }

    #endregion

    #region IAxisBreakProvider

    public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        var matrixInfo = matrixInfoProvider;
        // Only the first axis-break setting is used; First throws InvalidOperationException when
        // AxisBreaks is empty.
        var modAxisBreak = vector.AxisBreaks.First();

        switch (modAxisBreak.State)
        {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, modAxisBreak.AxisBreakKey);
            case AxisBreakMode.Manual:
                // Manual breaks get a minimum size from the matrix info before the resolver fits
                // the break to the data range.
                var minSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfo, vector.Categories, modAxisBreak, ChartDirection.Vertical);
                return DefaultAxisBreakResolver.Resolve(vector.Categories, modAxisBreak, resolution, minSize, dataMinValue, dataMaxValue);
            default:
                return null;
        }
    }

    #endregion

    /// <summary>
    /// Takes the smallest value over every non-null data point, negatives included, and breaks from
    /// 0 up to it only when it is above zero. Example: values 40, 55 and 70 give a break from 0 to
    /// 40, while any value at or below 0 gives null. With no values at all, DefaultIfEmpty supplies
    /// 0, so there is no break.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector, AxisBreakKey key)
    {
        var minPositiveValue = vector.Categories
        .SelectMany(c => c.DataPoints)
        .Where(x => x.DataPoint.HasValue)
        .Select(x => x.DataPoint!.Value)
        .DefaultIfEmpty(0)
        .Min();

        if (minPositiveValue.GreaterThan(0))
            return new AxisBreak(key, 0, minPositiveValue, 25);
        return null;
    }

    /// <summary>
    /// Wraps every bar point, series by series, in a map element that carries the axis-break
    /// visuals, a gizmo source and the origin clipper; the immutable list is rebuilt on each Add.
    /// </summary>
    private IEnumerable<ClusteredBarSeriesMapElement> ArrangeBarMapElements(
        ValuePointContainerClustered<BarPoint> valuePoints,
        VerticalOriginClipper originClipper,
        ImmutableArray<AxisBreakVisual> axisBreakVisuals)
    {
        ImmutableList<ClusteredBarSeriesMapElement> allGizmo = ImmutableList<ClusteredBarSeriesMapElement>.Empty;
        foreach (var series in valuePoints.Series)
        {
            foreach (var dataPoint in series.Values)
            {
                var gizmoLabel = new ClusteredBarSeriesElementGizmoSource(dataPoint, ChartDirection.Vertical);
                allGizmo = allGizmo.Add(new ClusteredBarSeriesMapElement(dataPoint, axisBreakVisuals, gizmoLabel, originClipper));
            }
        }
        return allGizmo;
    }

    /// <summary>
    /// The first pass builds cell guides only for categories whose axis cell exists. The second
    /// pass fills the shared container for guides that are valid. Dictionary.Add throws if the same
    /// category appears twice.
    /// </summary>
    private (ValuePointContainerClustered<BarPoint> container, ClippingTracker barClippingTracker) CalculateAllDataPoints(VerticalCategoricalPlotSpace space, PlotVectorVertical vector, IMatrixInfoProvider info, ModableLength gap)
    {
        var container = new ValuePointContainerClustered<BarPoint>();
        Dictionary<Category, VerticalCellGuides> cellGuides = new Dictionary<Category, VerticalCellGuides>();
        ClippingTracker barClippingTracker = new ClippingTracker();

        foreach (var category in vector.Categories)
        {
            var cell = space.CategoryAxis.GetCell(category.Index);
            if (cell != null)
            {
                var top = cell.Start;
                var bottom = cell.End;
                var cellGuide = new VerticalCellGuides(top, bottom, category.Margin);
                cellGuides.Add(category, cellGuide);
            }
        }
        // The gap fraction is resolved once and shared by every category.
        var gapF = GetGap(gap);
        foreach (var spaceWithCategoryKeys in cellGuides)
        {
            var cellGuide = spaceWithCategoryKeys.Value;
            if (cellGuide.IsValid)
            {
                (container, barClippingTracker) = CalculatePointsForCategory(space, spaceWithCategoryKeys.Key, container, cellGuide, gapF, barClippingTracker);
            }
        }
        return (container, barClippingTracker);
    }

    /// <summary>
    /// Solves count·w + (count−1)·gap·w = availableWidth for the bar size w. Example: 3 bars, gap
    /// 0.1 and 64 available give 64 / 3.2 = 20, so three bars of 20 plus two gaps of 2 fill 64
    /// exactly.
    /// </summary>
    private double CalculateAutomaticWidth(double availableWidth, int count, double gapPercentage)
    {
        return availableWidth / (count + (gapPercentage * (count - 1)));
    }

    /// <summary>
    /// Returns the bar's horizontal span from the origin x to the clipped value position, reordered
    /// so that the width is never negative. showPoint only controls whether the label is kept. A
    /// null value is placed as 0, giving a zero-width bar with no label.
    /// </summary>
    private static (bool showPoint, double adjustedX, double adjustedWidth) CalculateDataPointLocation(ChartDataPoint dp, VerticalCategoricalPlotSpace space, ClippingTracker clippingTracker)
    {
        var value = dp.DataPoint ?? 0;
        var origo = space.Origo;
        var x0 = origo.X;

        // Clipping is recorded here so that Arrange can later draw axis clipping marks from the
        // tracker.
        var clippedPosition = space.ValueClippedPosition(value);
        if (clippedPosition.ClippingLocation != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(clippedPosition.ClippingLocation);
        }

        var label = dp.Label;
        var labelPlacement = label?.LabelPlacement;
        var x = Math.Min(x0, clippedPosition);
        var width = Math.Max(x0, clippedPosition) - x;

        var boundsLeftX = space.Bounds.Left;
        var boundsRightX = space.Bounds.Right;

        var showPoint = dp.DataPoint.HasValue;

        // Trims a bar running past the right bound, for example x 50 and width 270 with a right
        // bound of 300 becomes width 250. An outside label on a non-negative bar is hidden there
        // because it would sit beyond the bound.
        if (x + width > boundsRightX + c_clippingThreshold)
        {
            showPoint = labelPlacement is LabelPlacementOutside && value >= 0 ? false : x < boundsRightX;
            width = Math.Max(boundsRightX - x, 0);
            x = Math.Min(boundsRightX, x);
        }

        // Mirrors the right-bound case: the bar is cut at the left bound, and an outside label on
        // a negative bar is hidden.
        if (x < boundsLeftX - c_clippingThreshold)
        {
            showPoint = labelPlacement is LabelPlacementOutside && value < 0 ? false : x + width > boundsLeftX;
            width = Math.Max(x + width - boundsLeftX, 0);
            x = boundsLeftX;
        }

        return (showPoint, x, width);
    }

    /// <summary>
    /// Centres the cluster in the cell. Example: TopSafe 100, HeightSafe 64 and 3 automatic bars
    /// with gap 0.1 give barHeight 20 and a total of 64 around centre 132, so the bars start at
    /// 100, 122 and 144. The first data point must exist and carry a BarPlotElementStyle, otherwise
    /// First or the cast throws.
    /// </summary>
    private (ValuePointContainerClustered<BarPoint> valuePoints, ClippingTracker clippingTracker) CalculatePointsForCategory(
        VerticalCategoricalPlotSpace space,
        Category category,
        ValuePointContainerClustered<BarPoint> container,
        VerticalCellGuides cellGuides,
        double gapPercentage,
        ClippingTracker clippingTracker)
    {
        var userSize = ((BarPlotElementStyle)category.DataPoints.First().Style).Size;
        // The count includes points without bar style, so those points reserve space in the sizing
        // but get no slot, because top only advances for bars.
        var dataPointCount = category.DataPoints.Length;
        var barHeight = GetBarHeight(userSize, cellGuides.HeightSafe, dataPointCount, gapPercentage);
        var center = cellGuides.TopSafe + cellGuides.HeightSafe / 2;
        var top = center - barHeight * (dataPointCount + (gapPercentage * (dataPointCount - 1))) / 2;
        var gap = barHeight * gapPercentage;

        // Local function that advances the captured top by one bar plus one gap.
        void updateTop() { top = top + (barHeight + gap); }

        foreach (var dp in category.DataPoints)
        {
            if (dp.Style is BarPlotElementStyle style)
            {
                var (showPoint, x, width) = CalculateDataPointLocation(dp, space, clippingTracker);
                var label = showPoint ? dp.Label : null;
                var barPoint = new BarPoint(new Rectangle(x, top, width, barHeight), style, label, dp.CategoryIndex, dp.SeriesIndex, dp.DataPoint ?? 0, dp.SeriesSyntaxNodePath);
                container.Add(barPoint);
                updateTop();
            }
        }

        // Also registers clipping when the value 0 itself falls outside the value axis, which is
        // checked once per category.
        var clippingLocation = space.ValueAxis.CalculateClippingLocation(0);
        if (clippingLocation != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(clippingLocation);
        }

        return (container, clippingTracker);
    }

    /// <summary>
    /// Places the label according to its placement type. A bar without a label yields null, which
    /// CreateLabels filters out.
    /// </summary>
    private LabelMapElement? CreateLabel(BarPoint dataPoint, ImmutableArray<AxisBreakVisual> axisBreak)
    {
        if (dataPoint.Label == null) return null;
        var bounds = dataPoint.Bounds;
        var isPositiveValue = dataPoint.Value;
        var (anchorPoint, orientation) = SeriesLabelModule.GetClusteredSeriesLabelAnchoring(dataPoint, ChartDirection.Vertical);
        var labelPlacement = dataPoint.Label.LabelPlacement;

        switch (labelPlacement)
        {
            case Plotting.LabelPlacement.LabelPlacementManual relative:
                {
                    // The label is measured at unlimited size so that the manual bounds use its
                    // natural size. The anchoring flag tests whether the label centre lies on the
                    // orientation side of the bar's right-middle point.
                    var labelSize = ((Dratanor.Elements.Element)dataPoint.Label.Element).Measure(Size.Infinite).DesiredSize;
                    var originalBounds = ManualPlacementModule.GetLabelBounds(bounds, relative, labelSize);
                    var mapElement = LabelMapElement.Create(dataPoint.Label, originalBounds);
                    var v = mapElement.Bounds.Center - new Point(bounds.Right, bounds.Point.Y + bounds.Height / 2);
                    var anchoring = LabelAnchoring.Create(anchorPoint, mapElement.Bounds, Vector.Dot(orientation, v) > 0);
                    return mapElement.WithAnchoring(anchoring);
                }
            case LabelPlacementManualRelative relative:
                {
                    var point = anchorPoint + relative.Offset;
                    var mapElement = LabelMapElement.Create(dataPoint.Label, point);
                    var anchoring = LabelAnchoring.Create(anchorPoint, mapElement.Bounds, Vector.Dot(orientation, relative.Offset) > 0);
                    return mapElement.WithAnchoring(anchoring);
                }
            case LabelPlacementManualInner inner:
                {
                    // XAcross and YAcross are fractions of the bar's bounds, so 0.5 and 0.5 place
                    // the label point at the bar centre.
                    var point = new Point(bounds.Point.X + bounds.Width * inner.XAcross, bounds.Point.Y + bounds.Height * inner.YAcross);
                    return LabelMapElement.Create(dataPoint.Label, point);
                }
            case LabelPlacementOutside:
                {
                    // A zero-width strip at the anchor x, spanning the bar height, lets the label
                    // grow away from the bar: Left anchoring for non-negative values and Right for
                    // negative ones.
                    var anchor = dataPoint.Value >= 0 ? HorizontalAnchorPoint.Left : HorizontalAnchorPoint.Right;
                    var anchorInsideBounds = new Rectangle(anchorPoint.X, bounds.Top, 0, bounds.Height);
                    return LabelMapElementModule.CreateLabelPoint(dataPoint.Label, anchorInsideBounds, anchor, VerticalAnchorPoint.Middle);
                }
            default:
                {
                    var pointLabel = LabelMapElementModule.CreateLabelPoint(dataPoint.Label, dataPoint.Bounds, LabelVerticalComponent.ToHorizontalAnchorPoint(dataPoint.Label.LabelPlacement, isPositiveValue), VerticalAnchorPoint.Middle);
                    // When an in-bar point can be made, its background is styled against the axis
                    // breaks. Otherwise the label falls back to the same outside-style anchoring
                    // used above.
                    if (pointLabel != null)
                        return LabelRenderingResource.StyleLabelPointBackgroundFill(dataPoint, axisBreak, pointLabel);

                    var anchor = dataPoint.Value >= 0 ? HorizontalAnchorPoint.Left : HorizontalAnchorPoint.Right;
                    var anchorInsideBounds = new Rectangle(anchorPoint.X, bounds.Top, 0, bounds.Height);
                    return LabelMapElementModule.CreateLabelPoint(dataPoint.Label, anchorInsideBounds, anchor, VerticalAnchorPoint.Middle);
                }
        }
    }

    /// <summary>
    /// Collects labels across every category and drops the null entries from unlabelled bars.
    /// </summary>
    private IPlotArrangeMap CreateLabels(IPlotArrangeMap arrangeMap, ValuePointContainerClustered<BarPoint> valuePoints, ImmutableArray<AxisBreakVisual> axisBreak)
    {
        var labelMapElements = valuePoints.Categories.SelectMany(x => x.Values).Select(x => CreateLabel(x, axisBreak)).ExceptNulls();
        return arrangeMap.AddRange(labelMapElements);
    }

    /// <summary>
    /// Automatic and fit states fill the cell, Absolute uses the length unchanged, and Relative is
    /// a percentage of the automatic size, so 50 with an automatic size of 20 gives 10. Any other
    /// state throws.
    /// </summary>
    private double GetBarHeight(ModableLength userSize, double availableWidth, int count, double gapPercentage)
    {
        switch (userSize.State)
        {
            case ModableLengthState.Automatic:
            case ModableLengthState.FitToSize:
            case ModableLengthState.FitToContent:
                {
                    return CalculateAutomaticWidth(availableWidth, count, gapPercentage);
                }
            case ModableLengthState.Absolute:
                return userSize.Length;
            case ModableLengthState.Relative:
                return userSize.Length * CalculateAutomaticWidth(availableWidth, count, gapPercentage) / 100;
            default:
                throw new ArgumentException("ModableLengthState invalid", "State");
        }
    }

    /// <summary>
    /// The gap is a fraction of the bar size: automatic gives 10%, and Relative 25 gives 0.25. Any
    /// other state, Absolute included, throws.
    /// </summary>
    private double GetGap(ModableLength gap)
    {
        return gap.State switch
        {
            ModableLengthState.Automatic => 0.10,
            ModableLengthState.Relative => gap.Length / 100.0,
            _ => throw new ArgumentException("Illegal argument state", "gap")
        };
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Vectors or spaces of other kinds pass through unchanged.
        if (!(vectorPackage.Space is VerticalCategoricalPlotSpace space) || !(vectorPackage.PlotVector is PlotVectorVertical vector))
            return vectorPackage;

        var originClipper = VerticalOriginClipper.Create(
            new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space)),
            vector.CategoryAxis,
            vector.OrigoLine);
        var gap = vector.GetAttribute<ModableLength>("Attribute_ClusteredBar_Gap");
        var arrangeMap = vectorPackage.ArrangeMap;
        // Also returns the clipping tracker that is filled while the points are placed, so that
        // the clipping marks below reflect every clipped bar.
        var dataPointsTuple = CalculateAllDataPoints(space, vector, plotPackage.Info, gap);
        var valuePoints = dataPointsTuple.container;
        var barClippingTracker = dataPointsTuple.barClippingTracker;

        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

        var axisBreaks = vector.GetAxisBreakVisuals();
        var barMapElements = ArrangeBarMapElements(valuePoints, originClipper, axisBreaks);
        // Axis-break visuals are arranged from the bar map elements, so the bars must be built
        // before this call.
        var axisBreakMap = AxisBreakResources.ArrangeAxisBreaks(barMapElements, space.Bounds, space.ValueAxis, space.Origo.X, ChartDirection.Vertical, vector.GetVisuals());
        arrangeMap = arrangeMap.Merge(axisBreakMap);

        arrangeMap = arrangeMap.AddRange(barMapElements);
        arrangeMap = CreateLabels(arrangeMap, valuePoints, axisBreaks);
        arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(barClippingTracker, space.Bounds));

        // Auxiliaries come last because they read the finished value points and the arrange map
        // built so far.
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);
        return vectorPackage with { ArrangeMap = arrangeMap };
    }

    private IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerClustered<BarPoint> valuePoints)
    {
        // Builds auxiliaries group by group. A group whose first entry is a value jump also gets a
        // cluster arrangement when it holds more than one entry. After that, only the first entry
        // of each group is arranged individually, by type. An empty group yields a null first
        // entry and leaves the map unchanged.
        if (!(vectorPackage.PlotVector is ICategoricalPlotVector vector)) return arrangeMap;
        var auxiliariesSeriesPerCategory = AuxiliaryModule.OrderAndClusterAuxiliaries(vector);
        foreach (var series in auxiliariesSeriesPerCategory)
        {
            var first = series.FirstOrDefault();
            if (series.Skip(1).Any())
            {
                arrangeMap = first switch
                {
                    ClusteredValueJumpAuxiliary _ => ClusteredValueJumpVerticalComponent.Instance.ArrangeCluster(series, plotPackage, vectorPackage, valuePoints, arrangeMap),
                    _ => arrangeMap
                };
            }

            arrangeMap = first switch
            {
                ClusteredCagrAuxiliary cagrSeries => ClusteredCagrVerticalComponent.Instance.Arrange(cagrSeries, vectorPackage, valuePoints, arrangeMap),
                ClusteredValueJumpAuxiliary valueJump => ClusteredValueJumpVerticalComponent.Instance.Arrange(valueJump, vectorPackage, valuePoints, arrangeMap),
                LevelDifferenceAuxiliary levelArrow => LevelDifferenceVerticalComponent.FromBarPoint(valuePoints).Arrange(levelArrow, plotPackage, vectorPackage, arrangeMap),
                ValueLineAuxiliary valueLine => ValueLineVerticalComponent.Instance.Arrange(valueLine, plotPackage, vectorPackage, arrangeMap),
                _ => arrangeMap
            };
        }

        return arrangeMap;
    }
}
