/*
 * Lays out a clustered bar chart in a categorical space where category cells run along x and
 * values run along y between the space's top and bottom bounds. Arrange is the entry point: it
 * places one rectangle per bar-styled data point side by side inside each category cell and clamps
 * each rectangle to the plot bounds, recording any clipping in a ClippingTracker. It then adds to
 * the vector's arrange map, in order: bar map elements, axis breaks, axis clipping marks, labels,
 * auxiliaries and auxiliary shapes. The other public members serve other layout steps: extra
 * spacing for outside labels and value jumps, axis break calculation, and the value range. The
 * class has no instance fields, so all state travels through parameters and return values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// The component is stateless, so the single shared Instance can serve every plot vector.
/// </summary>
public sealed class ColumnClusteredHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
    public static readonly ColumnClusteredHorizontalPlotComponent Instance = new();

    /// <summary>
    /// Tolerance, in plot coordinates, that stops rounding noise from counting as a bar running
    /// past the plot bounds.
    /// </summary>
    private const double c_clippingThreshold = 1e-6;

    private ColumnClusteredHorizontalPlotComponent() { }

    /// <summary>
    /// Adds auxiliaries only for categorical vectors; any other vector returns the map unchanged.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap,
                                                     PlotArrangePackage plotPackage,
                                                     PlotVectorArrangePackage vectorPackage,
                                                     ValuePointContainerClustered<BarPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vectorCat)
        {
            return arrangeMap;
        }

        // Each group is either one auxiliary or a cluster of auxiliaries. The map is passed from
        // one group to the next, so each arrange step builds on the results of the one before.
        var groups = AuxiliaryModule.OrderAndClusterAuxiliaries(vectorCat);

        foreach (var group in groups)
        {
            var first = group.FirstOrDefault();
            // A group with more than one member is arranged as a cluster only when its first
            // member is a ClusteredValueJumpAuxiliary; other multi-member groups are skipped. A
            // single-member group is handled by the component that matches its type, and unknown
            // types leave the map as it is.
            arrangeMap = group.Skip(1).Any()
                ? first switch
                {
                    ClusteredValueJumpAuxiliary => ClusteredValueJumpHorizontalComponent.FromBarPoint(valuePoints).ArrangeCluster(group, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap
                }
                : first switch
                {
                    ClusteredValueJumpAuxiliary cvj => ClusteredValueJumpHorizontalComponent.FromBarPoint(valuePoints).Arrange(cvj, plotPackage, vectorPackage, arrangeMap),
                    LevelDifferenceAuxiliary ld => LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(ld, plotPackage, vectorPackage, arrangeMap),
                    ClusteredCagrAuxiliary cgr => ClusteredCagrHorizontalComponent.FromBarPoint(valuePoints).Arrange(cgr, vectorPackage, arrangeMap),
                    ValueLineAuxiliary line => ValueLineHorizontalComponent.Instance.Arrange(line, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap
                };
        }

        return arrangeMap;
    }

    // --- Calculate all data points ---

    private static (ValuePointContainerClustered<BarPoint> Container, ClippingTracker ClippingTracker) CalculateAllDataPoints(HorizontalCategoricalPlotSpace space,
                                                                                                                             PlotVectorHorizontal vector,
                                                                                                                             ModableLength gap)
    {
        var container = new ValuePointContainerClustered<BarPoint>();
        // Keyed by category; Dictionary.Add throws if the same category appears twice in
        // vector.Categories.
        var cellGuides = new Dictionary<Category, HorizontalCellGuides>();
        var clippingTracker = new ClippingTracker();

        foreach (var category in vector.Categories)
        {
            // A category whose index has no cell on the category axis gets no guides, so it
            // produces no bars.
            if (space.CategoryAxis.GetCell(category.Index) is { } cell)
            {
                var start = cell.Start;
                var end = cell.End;
                var guides = new HorizontalCellGuides(start, end, category.Margin);
                cellGuides.Add(category, guides);
            }
        }

        // Resolved once for all categories; a gap state other than Automatic or Relative throws
        // here.
        var gapValue = GetGap(gap);

        foreach (var (category, guides) in cellGuides)
        {
            // Cells whose guides report invalid are skipped, leaving the category without bars.
            if (guides.IsValid)
            {
                (container, clippingTracker) = CalculatePointsForCategory(space, category, container, guides, gapValue, clippingTracker);
            }
        }

        return (container, clippingTracker);
    }

    /// <summary>
    /// Splits the width into count bars plus count - 1 gaps, each gap being gapPercentage of one
    /// bar. Example: width 100, 3 bars, gap 0.1 gives 100 / (3 + 0.2) = 31.25, so the bars take
    /// 93.75 and the two gaps 6.25, filling the cell exactly.
    /// </summary>
    private static double CalculateAutomaticWidth(double availableWidth, int count, double gapPercentage)
        => availableWidth / (count + (gapPercentage * (count - 1)));

    /// <summary>
    /// Returns whether the label may be drawn, plus the bar's top y and height. The bar spans from
    /// the origin line to the value's unclipped position and is then clamped to
    /// Bounds.Top..Bounds.Bottom.
    /// </summary>
    private static (bool, double, double) CalculateDataPointLocation(ChartDataPoint dp, HorizontalCategoricalPlotSpace space, ClippingTracker clippingTracker)
    {
        // A missing value becomes 0, so the bar has zero height; writeLabel below starts false in
        // that case.
        var value = dp.DataPoint!.GetValueOrDefault();
        var origoY = space.Origo.Y;
        var gapBetween = space.ValueUnclippedPosition(value);
        var clipping = space.ValueAxis.CalculateClippingLocation(value);

        if (clipping != ClippingLocation.None) clippingTracker.RegisterClipping(clipping);
        var manualPlacement = dp.Label?.LabelPlacement;

        // Top is the smaller y of the origin and the value position, so the same code handles
        // values above and below the origin.
        var top = Math.Min(origoY, gapBetween);
        var height = Math.Max(origoY, gapBetween) - top;
        var maxValueInChart = space.Bounds.Bottom;
        var minValueInChart = space.Bounds.Top;
        bool writeLabel = dp.DataPoint.HasValue;

        // Bar runs past the bottom bound. Example: bottom 200, origin y 100, value position 250
        // gives top 100 and height 150, clamped to height 100. The label survives only if some of
        // the bar is visible, and an outside label on a negative value is always hidden.
        if (top + height > maxValueInChart + c_clippingThreshold)
        {
            writeLabel = manualPlacement is LabelPlacementOutside && value < 0 ? false : top < maxValueInChart;
            height = Math.Max(maxValueInChart - top, 0);
            top = Math.Min(maxValueInChart, top);
        }

        // Bar runs past the top bound. Example: top 0, origin y 100, value position -30 gives top
        // -30 and height 130, clamped to top 0 and height 100. An outside label on a non-negative
        // value is hidden, because that label would sit beyond the clipped end.
        if (top < minValueInChart - c_clippingThreshold)
        {
            writeLabel = manualPlacement is LabelPlacementOutside && value >= 0 ? false : top + height > minValueInChart;
            height = Math.Max(top + height - minValueInChart, 0);
            top = minValueInChart;
        }

        return (writeLabel, top, height);
    }

    // Helper to create a legacy axis break.
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, AxisBreakKey key)
    {
        // Collects every non-null value across all categories and series.
        var existingDataPoints = vector.Categories
                                       .SelectMany(c => c.DataPoints)
                                       .Select(x => x.DataPoint)
                                       .ExceptNulls();

        // With no values, DefaultIfEmpty supplies the type's default, and that default becomes the
        // minimum.
        var dataMin = existingDataPoints.DefaultIfEmpty()
                                        .Min();

        // The legacy break spans from 0 up to the smallest value, with a fixed size of 25, but
        // only when all values lie above zero.
        return dataMin.GreaterThan(0)
            ? new AxisBreak(key, minValue: 0.0, maxValue: dataMin, size: 25.0)
            : default;
    }

    // Helper: computes points for a single category.
    private static (ValuePointContainerClustered<BarPoint> Container, ClippingTracker ClippingTracker) CalculatePointsForCategory(HorizontalCategoricalPlotSpace space,
                                                                                                                             Category category,
                                                                                                                             ValuePointContainerClustered<BarPoint> container,
                                                                                                                             HorizontalCellGuides guides,
                                                                                                                             double gapPercentage,
                                                                                                                             ClippingTracker clippingTracker)
    {
        var firstDataPoint = category.DataPoints.FirstOrDefault();
        // Every bar in the category shares the category key taken from the first data point's
        // series path; an empty category uses StructureDimensionKey.Empty.
        var tablePosition = firstDataPoint?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;
        // Shared bar size comes from the first data point with a bar style. A category without
        // such a point has no bars to lay out.
        var style = category.DataPoints.Select(dp => dp.Style).OfType<BarPlotElementStyle>().FirstOrDefault();
        if (style is null)
        {
            return (container, clippingTracker);
        }

        var barSize = style.Size;
        // The count includes every data point in the category, including any without a bar style,
        // and it drives both the bar width and the cluster centering.
        var count = category.DataPoints.Length;
        var barWidth = GetBarWidth(barSize, guides.WidthSafe, count, gapPercentage);
        // Centers the cluster in the cell. The total cluster width is barWidth * (count + gap *
        // (count - 1)), so with automatic width the cluster fills the cell and left equals
        // LeftSafe.
        var left = guides.LeftSafe + (guides.WidthSafe / 2) - ((barWidth * (count + (gapPercentage * (count - 1)))) / 2);
        // The gap is a fraction of the actual bar width, so absolute or relative bar sizes keep
        // the same proportion between bar and gap.
        var gapWidth = barWidth * gapPercentage;

        foreach (var chartDataPoint in category.DataPoints)
        {
            // Only bar-styled points get a rectangle and advance the x cursor.
            if (chartDataPoint.Style is BarPlotElementStyle style1)
            {
                var (writeLabel, top, height) = CalculateDataPointLocation(chartDataPoint, space, clippingTracker);
                // The label is dropped when clamping pushed it out of view.
                var label = writeLabel ? chartDataPoint.Label : null;
                var value = chartDataPoint.DataPoint.GetValueOrDefault();
                var rect = new Rectangle(left, top, barWidth, height);
                var seriesKey = chartDataPoint.TryGetSeriesKey();
                var point = new BarPoint(rect, style1, label, chartDataPoint.CategoryIndex, chartDataPoint.SeriesIndex, tablePosition, seriesKey, value, chartDataPoint.SeriesSyntaxNodePath);
                container.Add(point);
                left += barWidth + gapWidth;
            }
        }

        // Registers clipping when the zero line itself lies outside the value axis range, even if
        // no bar was clipped.
        var zeroClipping = space.ValueAxis.CalculateClippingLocation(0);
        if (zeroClipping != ClippingLocation.None) clippingTracker.RegisterClipping(zeroClipping);

        return (container, clippingTracker);
    }

    /// <summary>
    /// Returns null when the bar has no label. Otherwise it builds a label map element according to
    /// the label's placement type.
    /// </summary>
    private static LabelMapElement? CreateLabel(BarPoint dataPoint, ImmutableArray<AxisBreakVisual> axisBreak)
    {
        if (dataPoint.Label is null)
        {
            return null;
        }

        var rect = dataPoint.Bounds;
        var value = dataPoint.Value;
        // startAttach is the point where the label attaches to the bar, and labelNormal is the
        // direction pointing away from the bar.
        var (startAttach, labelNormal) = SeriesLabelModule.GetClusteredSeriesLabelAnchoring(dataPoint, ChartDirection.Horizontal);

        switch (dataPoint.Label.LabelPlacement)
        {
            case LabelPlacementManual labelPlacementManual:
                // Manual placement uses the label's unconstrained desired size to turn the stored
                // placement into bounds.
                var desiredSize = dataPoint.Label.Element.Measure(Size.Infinite).DesiredSize;
                var manualRect = ManualPlacementModule.GetBoundsLabelPlacementManual(rect, desiredSize, labelPlacementManual);
                var manualMapElement = LabelMapElement.Create(dataPoint.Label, manualRect);

                // Vector from the center of the bar's top edge to the label center. A positive dot
                // product with the normal means the label sits on the outward side, which sets how
                // the anchoring is drawn.
                Vector barCenterToLabel = manualMapElement.Bounds.Center - new Point(rect.Point.X + (rect.Width / 2), rect.Point.Y);
                var anchorFaceOutside = Vector.Dot(labelNormal, barCenterToLabel) > 0.0;

                return manualMapElement.WithAnchoring(
                    LabelAnchoring.Create(startAttach, manualMapElement.Bounds, anchorFaceOutside));

            case LabelPlacementManualRelative manualRelative:
                // The offset is applied from the attach point, and a leader line is drawn only
                // when the offset points outward along the normal.
                var manualRelativeLocation = startAttach + manualRelative.Offset;
                var manualRelativeMapElement = LabelMapElement.Create(dataPoint.Label, manualRelativeLocation);

                return manualRelativeMapElement.WithAnchoring(
                    LabelAnchoring.Create(startAttach, manualRelativeMapElement.Bounds, drawLine: Vector.Dot(labelNormal, manualRelative.Offset) > 0.0));

            case LabelPlacementManualInner manualInner:
                // XAcross and YAcross are fractions of the bar's size. Example: bounds at (10,
                // 20), size 30 by 100, with fractions 0.5 and 0.25 gives the point (25, 45).
                var x = dataPoint.Bounds.Point.X + (dataPoint.Bounds.Width * manualInner.XAcross);
                var y = dataPoint.Bounds.Point.Y + (dataPoint.Bounds.Height * manualInner.YAcross);
                var innerLocation = new Point(x, y);

                return LabelMapElement.Create(dataPoint.Label, innerLocation);

            case LabelPlacementOutside:
                // Non-negative values anchor the label by its bottom and negative values by its
                // top, so the label sits past the bar's end in the value's direction.
                var inPoint = value >= 0
                    ? VerticalAnchorPoint.Bottom
                    : VerticalAnchorPoint.Top;

                // A zero-height strip across the bar's width at the attach y serves as the
                // reference line for the label.
                var labelRect = new Rectangle(rect.Left, startAttach.Y, rect.Width, 0);

                return LabelMapElementModule.CreateLabelPoint(dataPoint.Label, labelRect, HorizontalAnchorPoint.Center, inPoint);

            default:
                // First tries to fit the label inside the bar with the placement's vertical
                // anchor. On success, the background fill is styled with the axis breaks taken
                // into account.
                var mapElement = LabelMapElementModule.CreateLabelPoint(dataPoint.Label, dataPoint.Bounds, HorizontalAnchorPoint.Center, dataPoint.Label.LabelPlacement.ToVerticalAnchorPoint(value));

                if (mapElement is not null)
                {
                    return LabelRenderingResource.StyleLabelPointBackgroundFill(dataPoint, axisBreak, mapElement);
                }

                // When the label cannot be placed inside, it falls back to the same outside
                // placement used for LabelPlacementOutside.
                var outPoint = value >= 0
                    ? VerticalAnchorPoint.Bottom
                    : VerticalAnchorPoint.Top;

                var boundsRect = new Rectangle(rect.Left, startAttach.Y, rect.Width, 0);

                return LabelMapElementModule.CreateLabelPoint(dataPoint.Label, boundsRect, HorizontalAnchorPoint.Center, outPoint);
        }
    }

    /// <summary>
    /// Builds labels for every bar in every category; bars without a label add nothing to the map.
    /// </summary>
    private static IPlotArrangeMap CreateLabels(ValuePointContainerClustered<BarPoint> valuePoints,
                                                ImmutableArray<AxisBreakVisual> axisBreak)
    {
        var labels = valuePoints.Categories
                                .SelectMany(x => x.Values)
                                .Select(x => CreateLabel(x, axisBreak))
                                .ExceptNulls();

        return PlotArrangeMap.Create(labels);
    }

    /// <summary>
    /// Bar width from the style size. Automatic and both fit states share the automatic width,
    /// Absolute uses the length directly, and Relative is a percentage of the automatic width (50
    /// on an automatic 31.25 gives 15.625). Any other state throws.
    /// </summary>
    private static double GetBarWidth(ModableLength userSize, double availableWidth, int count, double gapPercentage)
        => userSize.State switch
        {
            ModableLengthState.Automatic => CalculateAutomaticWidth(availableWidth, count, gapPercentage),
            ModableLengthState.FitToSize => CalculateAutomaticWidth(availableWidth, count, gapPercentage),
            ModableLengthState.FitToContent => CalculateAutomaticWidth(availableWidth, count, gapPercentage),
            ModableLengthState.Absolute => userSize.Length,
            ModableLengthState.Relative => userSize.Length * CalculateAutomaticWidth(availableWidth, count, gapPercentage) / 100,
            _ => throw new ArgumentException("ModableLengthState invalid", nameof(userSize.State))
        };

    /// <summary>
    /// Converts the gap to a fraction of the bar width: Automatic is 0.1 and Relative 25 becomes
    /// 0.25. Any other state throws.
    /// </summary>
    private static double GetGap(ModableLength gap)
    => gap.State switch
    {
        ModableLengthState.Automatic => 0.1,
        ModableLengthState.Relative => gap.Length / 100,
        _ => throw new ArgumentException("Illegal argument state", nameof(gap))
    };

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Other space or vector types are returned untouched, so this component only acts on
        // horizontal categorical vectors.
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace hSpace ||
            vectorPackage.PlotVector is not PlotVectorHorizontal plotVector)
        {
            return vectorPackage;
        }

        // Guides hold the bottom bound, origin line and top bound, plus cut-aways from the space;
        // the clipper uses them when clipping bars at the origin.
        var guides = new PlotGuides(hSpace.Bounds.Bottom, hSpace.Origo.Y, hSpace.Bounds.Top, PlotCutAway.FromSpace(hSpace));
        var clipper = HorizontalOriginClipper.Create(guides, plotVector.CategoryAxis, plotVector.OrigoLine, plotVector.AxisBreakColor);

        // The gap setting is required; a vector without it throws instead of falling back to a
        // default.
        if (plotVector.ClusteredGap is not ModableLength gap)
        {
            throw new InvalidOperationException("Plot vector is missing the clustered gap attribute.");
        }

        var arrangeMap = vectorPackage.ArrangeMap;

        // Bars and clipping state are computed once; the container then feeds the bar elements,
        // labels and auxiliaries.
        var (container, clippingTracker) = CalculateAllDataPoints(hSpace, plotVector, gap);
        arrangeMap = arrangeMap.Merge(container.ArrangeMap);

        var axisBreaks = plotVector.GetAxisBreakVisuals();

        // Each bar element carries the axis break visuals and clipper so it can be drawn across
        // breaks and clipped at the origin.
        var allDataPoints = container.Series.SelectMany(s => s.Values.Select(bp => new ClusteredBarSeriesMapElement(bp, axisBreaks, ChartDirection.Horizontal, clipper)));

        arrangeMap = arrangeMap.AddRange(allDataPoints);

        // Axis breaks are arranged from the same bar elements added just above.
        var axisBreakMap = AxisBreakModule.ArrangeAxisBreaks(allDataPoints, hSpace, hSpace.ValueAxis, ChartDirection.Horizontal, plotVector.GetVisuals());
        arrangeMap = arrangeMap.Merge(axisBreakMap);

        // Clipping marks use the tracker filled while placing bars, so they must come after
        // CalculateAllDataPoints.
        arrangeMap = plotVector.ArrangeAxisClipping(arrangeMap, clippingTracker, hSpace.Bounds);
        arrangeMap = arrangeMap.Merge(CreateLabels(container, axisBreaks));
        // Auxiliaries get the finished container so they can use the final bar rectangles.
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, container);
        arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);
        return vectorPackage with { ArrangeMap = arrangeMap };
    }

    /// <summary>
    /// Finds how far outside labels and value-jump auxiliaries reach past the axis range. The
    /// overshoot is returned as top and bottom spacing, never negative.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        var pMin = axis.CalculateUnclippedPosition(axis.MinValue);
        var pMax = axis.CalculateUnclippedPosition(axis.MaxValue);

        // Only labeled, non-null points with outside placement whose value the axis does not clip
        // are counted, since clipped values hide their outside labels.
        var positionSpacing = vector.Categories.SelectMany(x => x.DataPoints)
                                               .Where(x => x.DataPoint.HasValue && x.Label is not null)
                                               .Select(x => (x.Label!, x.DataPoint!.Value))
                                               .Where(x => x.Item1.LabelPlacement is LabelPlacementOutside && !axis.IsClipped(x.Item2));

        double minPosition = pMin;
        double maxPosition = pMax;

        foreach (var (label, value) in positionSpacing)
        {
            var valueUnclippedPosition = axis.CalculateUnclippedPosition(value);
            var labelHeight = LabelRenderingResource.CalculateTotalLabelHeight(label, 2);

            // Negative values push their label toward lower positions and others toward higher
            // ones. Example: pMin 0 with a label of height 15 at position 10 gives minPosition -5,
            // so topSpacing is 5.
            if (value < 0)
            {
                minPosition = Math.Min(minPosition, valueUnclippedPosition - labelHeight);
            }
            else
            {
                maxPosition = Math.Max(maxPosition, valueUnclippedPosition + labelHeight);
            }
        }

        // Value jump auxiliaries can only widen the far end, since only their maximum is used.
        foreach (var auxiliaray in vector.Auxiliaries)
        {
            if (auxiliaray is ClusteredValueJumpAuxiliary cvj)
            {
                var (_, jumpMax) = ClusteredValueJumpHorizontalComponent.CalculateSpacing(cvj, vector, axis);
                maxPosition = Math.Max(maxPosition, jumpMax);
            }
        }

        // Spacing is the overshoot beyond each end of the axis; clamping at zero means no spacing
        // when everything fits.
        var topSpacing = Math.Max(0, pMin - minPosition);
        var bottomSpacing = Math.Max(0, maxPosition - pMax);

        return new AuxiliarySpacing(topSpacing, bottomSpacing);
    }

    public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        // Only the first axis break entry is used; First throws if the vector has none.
        var axisBreakPayload = vector.AxisBreaks.First();

        switch (axisBreakPayload.State)
        {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, axisBreakPayload.AxisBreakKey);

            case AxisBreakMode.Manual:
                // In manual mode the break has a minimum size from the matrix info, which the
                // resolver then uses along with the data range.
                var minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, axisBreakPayload, ChartDirection.Horizontal);
                return DefaultAxisBreakResolver.Resolve(vector.Categories, axisBreakPayload, resolution, minimumSize, dataMinValue, dataMaxValue);

            default:
                return default;
        }
    }

    /// <summary>
    /// Delegates to the shared clustered min/max calculation.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
        => PlotComponentResources.CalculateClusteredMinMax(vector);
}
