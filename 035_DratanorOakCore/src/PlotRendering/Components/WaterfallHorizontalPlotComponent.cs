/*
 * Lays out a waterfall chart whose categories run along the horizontal axis and whose bars stack
 * vertically from each category's offset. Arrange computes a rectangle for each data point, then
 * layers further elements onto one arrange map in a fixed order: bars, axis-break visuals, axis
 * clipping, series labels, total labels, auxiliaries and auxiliary shapes. Each step receives the
 * map returned by the step before it. A single ClippingTracker is threaded through the point
 * calculation and then handed to the axis-clipping step. The other public methods compute the
 * value range, how far labels and auxiliaries overshoot the axis, and the axis break that the
 * value axis uses.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;


namespace Dratanor.Oak.Core.PlotRendering.Components;

#pragma warning disable S107 // Methods should not have too many parameters
/// <summary>
/// Stateless singleton, reached through Instance. All helpers are static, so one instance can serve
/// every plot.
/// </summary>
public sealed class WaterfallHorizontalPlotComponent
    : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
#pragma warning restore S107 // Methods should not have too many parameters
    public static readonly WaterfallHorizontalPlotComponent Instance = new();

    private WaterfallHorizontalPlotComponent()
    {
    }

    /// <summary>
    /// Only categorical vectors get auxiliaries. A group with more than one member is arranged only
    /// when it starts with a stacked value jump, and then as a cluster. A single auxiliary is sent
    /// to its own component by type. The level-difference component is built from the current bar
    /// points on each call. Any other group leaves the map unchanged.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(
        IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage,
        ValuePointContainerStacked<BarPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
        {
            return arrangeMap;
        }

        foreach (var group in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
        {
            // An empty group yields null here, which falls through to the default arms below.
            IPlotAuxiliary first = group.FirstOrDefault();
            arrangeMap = group.Skip(1).Any() switch
            {
                true => first switch
                {
                    StackedValueJumpAuxiliary =>
                        StackedValueJumpHorizontalComponent.Instance.ArrangeCluster(
                            group, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap
                },
                false => first switch
                {
                    StackedValueJumpAuxiliary svj =>
                        StackedValueJumpHorizontalComponent.Instance.Arrange(
                            svj, plotPackage, vectorPackage, arrangeMap),
                    LevelDifferenceAuxiliary sld =>
                        LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(
                            sld, plotPackage, vectorPackage, arrangeMap),
                    StackedCagrAuxiliary cagr =>
                        StackedCagrHorizontalComponent.Instance.Arrange(
                            cagr, plotPackage, vectorPackage, arrangeMap),
                    ValueLineAuxiliary valueLine =>
                        ValueLineHorizontalComponent.Instance.Arrange(
                            valueLine, plotPackage, vectorPackage, arrangeMap),
                    ConnectorAuxiliary connector =>
                        ConnectorHorizontalComponent.Instance.Arrange(
                            connector, vectorPackage, valuePoints, arrangeMap, true),
                    _ => arrangeMap
                }
            };
        }

        return arrangeMap;
    }

    private static IEnumerable<WaterfallSeriesMapElement> ArrangeCategory(
        CategoryData<BarPoint> category, HorizontalOriginClipper originClipper,
        ImmutableArray<AxisBreakVisual> axisBreakVisuals, double origin)
    {
        // A category counts as empty when its values cancel out, for example +5 and -5. Null
        // values count as zero. The resulting flag is shared by every bar in the category.
        var empty = category.Values
            .Sum(c => c.Value.GetValueOrDefault())
            .IsCloseTo(0);
        return category.Values.Select(barPoint =>
            new WaterfallSeriesMapElement(barPoint, empty, IsCrossing(barPoint, originClipper, origin),
                                          ChartDirection.Vertical, originClipper, axisBreakVisuals));
    }

    /// <summary>
    /// Places the categories one after another, each stacking from its own Offset. RightToLeft only
    /// reverses the order in which they are visited, and the bounds still come from each category's
    /// own column index.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint> valuePoints, ClippingTracker)
        CalculateAllDataPoints(PlotVectorHorizontal vector,
                               ChartFlowDirection direction,
                               HorizontalCategoricalPlotSpace space,
                               IMatrixInfoProvider info)
    {
        var valuePoints = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
        // Cast throws during enumeration if any category is not a WaterfallCategory.
        var categories = vector.Categories.Cast<WaterfallCategory>();
        var clippingTracker = new ClippingTracker();

        if (direction == ChartFlowDirection.RightToLeft)
        {
            categories = categories.Reverse();
        }

        foreach (var category in categories)
        {
            var cellGuides = CalculateCellGuidesForCategory(category, info);
            // Categories whose cell guides are invalid get no points at all, so no total labels
            // either.
            if (cellGuides.IsValid == false)
            {
                continue;
            }

            (valuePoints, clippingTracker) = CalculatePointsForCategory(space, category.Offset, cellGuides, category,
                                                                        valuePoints, clippingTracker);
        }

        return (valuePoints, clippingTracker);
    }

    /// <summary>
    /// The cell spans ChartDirectionSpan columns starting at the category's Index. For example,
    /// Index 2 with span 2 gives width = width(2) + width(3), measured from the left of column 2. A
    /// span of 0 gives width 0.
    /// </summary>
    private static HorizontalCellGuides CalculateCellGuidesForCategory(WaterfallCategory category,
                                                                       IMatrixInfoProvider info)
    {
        int cellAddress = category.Index;
        int chartDirectionSpan = category.ChartDirectionSpan;

        var left = info.GetColumnLeft(cellAddress);
        var width = Enumerable.Range(cellAddress, chartDirectionSpan).Sum(x => info.GetColumnWidth(x));
        var right = left + width;

        return new HorizontalCellGuides(left, right, category.Margin);
    }

    /// <summary>
    /// The segment starts at the positive or negative running mark, chosen by the value's sign
    /// (zero counts as positive), and ends one value further. For example, previousTop 10, positive
    /// mark 5 and value 3 give 15 to 18 in value units. Both ends are converted to clipped screen
    /// positions, and every clipped end is recorded in the tracker even when the bar is dropped.
    /// </summary>
    private static (bool valid, double top, double height) CalculateDataPointLocation(
        ChartDataPoint dp, HorizontalCategoricalPlotSpace space, double previousTop, ValueStack stack, ClippingTracker clippingTracker)
    {
        double value = dp.DataPoint ?? 0d;
        double dataPointMark = value >= 0d ? stack.PositiveMark : stack.NegativeMark;

        (double firstValue, ClippingLocation firstClippingLocation) =
            space.ValueClippedPosition(previousTop + dataPointMark);

        if (firstClippingLocation != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(firstClippingLocation);
        }

        (double secondValue, ClippingLocation secondClippingLocation) =
            space.ValueClippedPosition(previousTop + dataPointMark + value);

        if (secondClippingLocation != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(secondClippingLocation);
        }

        // Screen positions can be in either order, so the rectangle takes the smaller one as its
        // top and the absolute gap as its height.
        double top = Math.Min(firstValue, secondValue);
        double height = Math.Abs(Math.Max(firstValue, secondValue) - top);

        // && binds tighter than ||. A bar is invalid only when both ends are clipped on the same
        // side, which means it lies entirely outside. A bar clipped at both opposite sides still
        // spans the space and is kept.
        return (firstClippingLocation == ClippingLocation.None && secondClippingLocation == ClippingLocation.None ||
                 firstClippingLocation != secondClippingLocation,
                 top, height);
    }

    /// <summary>
    /// A legacy break is produced only when every waterfall category has a positive dip and the
    /// smallest dip, in pixels, exceeds the fixed 25. For example, dipMin 100 at resolution 0.5
    /// gives 50 &gt; 25, so the break runs from 0 to 100 at size 25. At resolution 0.2 it gives 20,
    /// so there is no break.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, double resolution, AxisBreakKey key)
    {
        int legacyFixedSize = 25;
        var dipValues = vector.Categories.OfType<WaterfallCategory>().Select(c => c.CalculateDipValue());
        if (dipValues.Any() && dipValues.All(x => x.GreaterThan(0)))
        {
            var dipMin = dipValues.Min();
            if (dipMin * resolution > legacyFixedSize)
            {
                return new AxisBreak(key, 0, dipMin, legacyFixedSize);
            }
        }

        return null;
    }

    private static (ValuePointContainerStacked<BarPoint> valuePoints, ClippingTracker) CalculatePointsForCategory(
        HorizontalCategoricalPlotSpace space,
        double previousTop,
        HorizontalCellGuides cellGuides,
        WaterfallCategory category,
        ValuePointContainerStacked<BarPoint> container,
        ClippingTracker clippingTracker)
    {
        var stack = new ValueStack();
        // The category key comes from the first data point's path. A category without data points
        // gets the empty key.
        var firstDataPoint = category.DataPoints.FirstOrDefault();
        var categoryKey = firstDataPoint?.SeriesSyntaxNodePath.GetPlotCategoryKey() ??
            StructureDimensionKey.Empty;

        foreach (var dataPoint in category.DataPoints)
        {
            // Null values and non-bar styles are skipped before the push below, so they take no
            // space in the stack.
            if (dataPoint.DataPoint.HasValue == false)
            {
                continue;
            }

            if (dataPoint.Style is not BarPlotElementStyle style)
            {
                continue;
            }

            var (valid, top, height) =
                CalculateDataPointLocation(dataPoint, space, previousTop, stack, clippingTracker);

            // Fully clipped bars produce no BarPoint but still fall through to the push, so later
            // segments stack above where they would have been.
            if (valid)
            {
                var width = GetWidth(style.Size, cellGuides);
                // The bar is centered in the safe area. For example, LeftSafe 100, RightSafe 200
                // and width 60 give left 120.
                var left = cellGuides.LeftSafe + ((cellGuides.RightSafe - cellGuides.LeftSafe - width) / 2);
                var bounds = new Rectangle(left, top, width, height);
                var seriesKey = dataPoint.TryGetSeriesKey();
                var barPoint = new BarPoint(
                    bounds, style, dataPoint.Label, dataPoint.CategoryIndex,
                    dataPoint.SeriesIndex, categoryKey, seriesKey,
                    dataPoint.DataPoint, dataPoint.SeriesSyntaxNodePath);
                container.Add(barPoint);
            }

            // Pushing after the location is computed makes the next point start where this one
            // ended.
            stack.Push(dataPoint.DataPoint.Value);
        }

        // Totals are anchored at the final negative and positive marks of the stack. A label is
        // added only if its position is not clipped.
        if (category.NegativeTotalChartLabel != null)
        {
            var negativeTotalLabel = CreateWaterfallTotalLabel(
                category.NegativeTotalChartLabel,
                previousTop + stack.NegativeMark,
                stack.NegativeMark,
                space,
                cellGuides);
            if (negativeTotalLabel != null)
            {
                container.Add(negativeTotalLabel);
            }
        }

        if (category.PositiveTotalChartLabel != null)
        {
            var positiveTotalLabel = CreateWaterfallTotalLabel(
                category.PositiveTotalChartLabel,
                previousTop + stack.PositiveMark,
                stack.PositiveMark,
                space,
                cellGuides);
            if (positiveTotalLabel != null)
            {
                container.Add(positiveTotalLabel);
            }
        }

        return (container, clippingTracker);
    }

    /// <summary>
    /// Returns null when the total's position is clipped. The label is centered on the full cell,
    /// not on the safe area, and is moved off the total by the margin plus half its height. A
    /// negative segment flips that direction, and zero counts as positive. For example, margin 2
    /// and height 10 give a shift of 7.
    /// </summary>
    private static LabelMapElement? CreateWaterfallTotalLabel(
        ChartLabel label,
        double totalValue,
        double segmentValue,
        HorizontalCategoricalPlotSpace space,
        HorizontalCellGuides cellGuides,
        double labelMargin = c_totalLabelMargin)
    {
        var position = space.VerticalClippedPosition(totalValue);
        if (position.ClippingLocation != ClippingLocation.None)
        {
            return null;
        }

        var size = label.Size;
        var x = cellGuides.Left + (cellGuides.Width / 2);
        var y = position.Position;
        var direction = segmentValue < 0 ? -1 : 1;
        var baseY = y - ((labelMargin + (size.Height / 2)) * direction);

        var point = new Point(x, baseY);
        if (label.LabelPlacement is LabelPlacementManualRelative manual)
        {
            var anchorPoint = new Point(x, y);
            var rect = new Rectangle(point + manual.Offset, size);
            // A manual offset counts as outside when it points the same way as the default shift,
            // that is, along Up times the direction.
            bool outside = Vector.Dot(manual.Offset, Vector.Up * direction) > 0d;

            var anchoring = LabelAnchoring.Create(anchorPoint, rect, outside);
            return LabelMapElement.Create(label, rect).WithAnchoring(anchoring);
        }

        var mapEntry = LabelMapElement.Create(label, point);
        return mapEntry;
    }

    /// <summary>
    /// Automatic uses 75% of the safe width. FitToContent is a fixed 60 regardless of the cell.
    /// Absolute is capped at the safe width. Relative is a percentage, so 40 with a safe width of
    /// 200 gives 80. FitToSize fills the safe width. An unset state throws.
    /// </summary>
    private static double GetWidth(ModableLength size, HorizontalCellGuides horizontalGuides)
    {
        return size.State switch
        {
            ModableLengthState.Automatic => c_automaticRelative * horizontalGuides.WidthSafe,
            ModableLengthState.FitToContent => c_defaultWidth,
            ModableLengthState.Absolute => Math.Min(size.Length, horizontalGuides.WidthSafe),
            ModableLengthState.Relative => (size.Length / 100) * horizontalGuides.WidthSafe,
            ModableLengthState.FitToSize => horizontalGuides.WidthSafe,
            _ => throw new InvalidOperationException("State must be set")
        };
    }

    /// <summary>
    /// A bar crosses the origin when its top lies before the origin band and its bottom lies past
    /// it. The band extends half the origin thickness each way. For example, origin 100 and
    /// thickness 4 require top &lt; 98 and bottom &gt; 102.
    /// </summary>
    private static bool IsCrossing(BarPoint barPoint, HorizontalOriginClipper originClipper, double origin)
    {
        return origin - originClipper.OriginThickness / 2 > barPoint.Bounds.Top &&
            barPoint.Bounds.Bottom > origin + originClipper.OriginThickness / 2;
    }


    /// <summary>
    /// Share of the safe width used by the Automatic bar width.
    /// </summary>
    private const double c_automaticRelative = 0.75;
    /// <summary>
    /// Bar width used by FitToContent.
    /// </summary>
    private const double c_defaultWidth = 60d;
    /// <summary>
    /// Default gap between a total's position and its label.
    /// </summary>
    private const double c_totalLabelMargin = 2d;

    /// <summary>
    /// Returns the package unchanged unless it holds a horizontal categorical space and a
    /// horizontal plot vector, and throws if the waterfall direction is missing. Later steps such
    /// as pushing total labels and arranging auxiliaries see everything added before them, because
    /// each step receives the map returned by the previous one.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
        {
            return vectorPackage;
        }

        if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
        {
            return vectorPackage;
        }

        var plotArea = space.Bounds;
        // The guides are built from the plot bottom, the origin line and the plot top, together
        // with the space's cut-away.
        var guides = new PlotGuides(plotArea.Bottom, space.Origo.Y, plotArea.Top, PlotCutAway.FromSpace(space));
        var originClipper = HorizontalOriginClipper.Create(
            guides, vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);

        // The empty property pattern matches only a non-null direction.
        if (vector.WaterfallDirection is not { } direction)
        {
            throw new InvalidOperationException("Plot vector is missing the waterfall direction attribute.");
        }

        var (valuePoints, clippingTracker) = CalculateAllDataPoints(
            vector, direction, space, plotPackage.Info);

        var arrangeMap = vectorPackage.ArrangeMap;

        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

        var axisBreaks = vector.GetAxisBreakVisuals();
        var mapElements = valuePoints.Categories.SelectMany(category =>
            ArrangeCategory(category, originClipper, axisBreaks, space.Origo.Y));
        arrangeMap = arrangeMap.AddRange(mapElements);

        // Only elements implementing IBreakableBarMapElement receive axis-break visuals.
        var barMapElements = mapElements.OfType<IBreakableBarMapElement>();
        var axisBreakArrange = AxisBreakModule.ArrangeAxisBreaks(
            barMapElements, space, space.ValueAxis, ChartDirection.Vertical, vector.GetVisuals());

        arrangeMap = arrangeMap.AddRange(axisBreakArrange);

        arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, plotArea);

        var seriesLabelManager = SeriesLabelModule.CreateHorizontalSeriesLabels(valuePoints,
                                                                                 space.Origo.Y,
                                                                                 axisBreaks);

        arrangeMap = arrangeMap.Merge(seriesLabelManager);

        arrangeMap = FullSeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, space);

        // Total labels are pushed upward to resolve their placement against the rest of the map.
        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

        arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);

        // The with expression returns a copy of the package that carries the finished map.
        return vectorPackage with
        {
            ArrangeMap = arrangeMap
        };
    }

    /// <summary>
    /// Measures how far total labels and auxiliaries reach beyond the axis's min and max positions.
    /// For each category, an unclipped waterfall extreme is extended by its total label's height.
    /// For example, a min position of 0, a minOffset of 3 and a label height of 10 give -7, so the
    /// first spacing is 7.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        var minValue = axis.CalculateUnclippedPosition(axis.MinValue);
        var maxValue = axis.CalculateUnclippedPosition(axis.MaxValue);
        var top = minValue;
        var bottom = maxValue;

        foreach (var category in vector.Categories.Cast<WaterfallCategory>())
        {
            var (min, max) = PlotComponentResources.CalculateWaterfallMinMax(category);
            var (minOffset, minClipped) = axis.CalculateClippedPosition(min);
            if (minClipped == ClippingLocation.None)
            {
                var height = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel);
                var v = minOffset - height;
                top = Math.Min(top, v);
            }

            var (maxOffset, maxClipped) = axis.CalculateClippedPosition(max);
            if (maxClipped == ClippingLocation.None)
            {
                var height = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel);
                var v = maxOffset + height;
                bottom = Math.Max(bottom, v);
            }
        }

        // auxiliaries
        foreach (var auxiliary in vector.Auxiliaries)
        {
            // Only these three auxiliary types add spacing, and each of them can only extend the
            // max side.
            switch (auxiliary)
            {
                case StackedValueJumpAuxiliary svj:
                    {
                        var spacing = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(svj, vector, axis);
                        bottom = Math.Max(bottom, spacing.Top);
                        break;
                    }

                case StackedCagrAuxiliary cagr:
                    {
                        var spacing = StackedCagrHorizontalComponent.Instance.CalculateSpacing(cagr, vector, axis);
                        bottom = Math.Max(bottom, spacing.Top);
                        break;
                    }

                case ValueLineAuxiliary valueLine:
                    {
                        var spacing = ValueLineHorizontalComponent.Instance.CalculateSpacing(valueLine, vector, axis);
                        bottom = Math.Max(bottom, spacing.Top);
                        break;
                    }
            }
        }

        // there are only overshoots... by definition
        var a = Math.Max(0, minValue - top);
        // When nothing extends past an end, the clamp yields zero for that end.
        var b = Math.Max(0, bottom - maxValue);
        return new AuxiliarySpacing(a, b);
    }

    /// <summary>
    /// Only the first configured axis break is used, and First throws when there is none. Legacy
    /// mode uses the fixed-size dip rule. Manual mode resolves the break against the waterfall
    /// categories and a minimum size measured across the horizontal direction. Every other mode
    /// gives no break.
    /// </summary>
    public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution,
                                          IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        var modableAxisBreak = vector.AxisBreaks.First();

        switch (modableAxisBreak.State)
        {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, resolution, modableAxisBreak.AxisBreakKey);

            case AxisBreakMode.Manual:
                var minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(
                    matrixInfoProvider, vector.Categories, modableAxisBreak, ChartDirection.Horizontal);
                return DefaultAxisBreakResolver.Resolve(
                    vector.Categories.OfType<WaterfallCategory>().ToImmutableArray(),
                    modableAxisBreak, resolution, minimumSize, dataMinValue, dataMaxValue);

            default:
                return null;
        }
    }

    /// <summary>
    /// Both bounds start at zero, so the range always includes zero. Each category's stacked sums
    /// are shifted by its Offset. For example, offset 50 with sums -20 and 30 spans 30 to 80, which
    /// raises max to 80 and leaves min at 0.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        double min = 0;
        double max = 0;

        foreach (var category in vector.Categories.Cast<WaterfallCategory>())
        {
            var (negativeSum, positiveSum) = PlotComponentResources.CalculateStackedMinMax(category);

            min = Math.Min(min, negativeSum + category.Offset);
            max = Math.Max(max, positiveSum + category.Offset);
        }

        return (min, max);
    }
}
