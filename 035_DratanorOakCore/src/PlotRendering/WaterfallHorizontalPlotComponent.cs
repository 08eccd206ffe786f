/*
 * Lays out a waterfall plot whose categories run left to right. Arrange walks the waterfall
 * categories, reversing them for right-to-left flow. In each category it stacks the bar values on
 * the category's offset to get clipped bar rectangles and total labels. It then adds series
 * elements, axis-break visuals, series labels, clipping markers and auxiliaries to the arrange map
 * in a fixed order. One ClippingTracker is passed through the point calculation, so every clipped
 * side found while placing bars is reported as axis clipping afterwards. The public calculation
 * methods feed axis setup with the value range, the axis break and the extra space needed above
 * and below the data.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class WaterfallHorizontalPlotComponent :
    IPlotVectorComponent,
    IAuxiliaryProviderHorizontal,
    IPlotValueProvider,
    IAxisBreakProviderHorizontal
{
    /// <summary>
    /// The constructor is private, so this shared instance is the only one; the class has no other
    /// fields, so it carries no state between calls.
    /// </summary>
    public static readonly WaterfallHorizontalPlotComponent Instance = new();

    private WaterfallHorizontalPlotComponent()
    {
    }

    /// <summary>
    /// Threads the arrange map through every auxiliary of a categorical vector, each step returning
    /// the map the next one builds on.
    /// </summary>
    private IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
    {
        // Vectors that are not categorical have no auxiliaries to place, so the map is returned
        // unchanged.
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
        {
            return arrangeMap;
        }

        IEnumerable<IEnumerable<IPlotAuxiliary>> orderedClusters = AuxiliaryModule.OrderAndClusterAuxiliaries(vector);

        foreach (IEnumerable<IPlotAuxiliary> cluster in orderedClusters)
        {
            // A cluster with more than one member is only handled when it starts with a value
            // jump, which is then arranged as a group; other multi-member clusters leave the map
            // as it is.
            if (cluster.Skip(1).Any())
            {
                arrangeMap = cluster.FirstOrDefault() switch
                {
                    StackedValueJumpAuxiliary => StackedValueJumpHorizontalComponent.Instance.ArrangeCluster(cluster, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap,
                };

                continue;
            }

            // Single-member clusters dispatch on the auxiliary type; an empty cluster gives null
            // from FirstOrDefault and falls through to the default arm.
            IPlotArrangeMap r = cluster.FirstOrDefault() switch
            {
                StackedValueJumpAuxiliary valueJump
                    => StackedValueJumpHorizontalComponent.Instance.Arrange(valueJump, plotPackage, vectorPackage, arrangeMap),

                LevelDifferenceAuxiliary levelDifferenceSpan
                    => LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(levelDifferenceSpan, plotPackage, vectorPackage, arrangeMap),

                StackedCagrAuxiliary cagrSpan
                    => StackedCagrHorizontalComponent.Instance.Arrange(cagrSpan, plotPackage, vectorPackage, arrangeMap),

                ValueLineAuxiliary valueLine
                    => ValueLineHorizontalComponent.Instance.Arrange(valueLine, plotPackage, vectorPackage, arrangeMap),

                ConnectorAuxiliary connector
                    => ConnectorHorizontalComponent.Instance.Arrange(connector, vectorPackage, valuePoints, arrangeMap, true),

                _ => arrangeMap,
            };

            arrangeMap = r;
        }

        return arrangeMap;
    }

    /// <summary>
    /// Wraps every bar of a category in a series element, all sharing one show-null flag and the
    /// same clipper and break visuals.
    /// </summary>
    private IEnumerable<WaterfallSeriesMapElement> ArrangeCategory(CategoryData<BarPoint> category, HorizontalOriginClipper originClipper, ImmutableArray<AxisBreakVisual> axisBreakVisuals, double origin)
    {
        // The flag is set when the category's values, with nulls counted as zero, sum to about
        // zero, for example +5 and -5.
        bool showNull = category.Values.Sum(c => c.Value ?? 0).IsCloseTo(0);
        return category.Values.Select(barPoint => new WaterfallSeriesMapElement(barPoint, showNull, IsCrossing(barPoint, originClipper, origin), ChartDirection.Vertical, originClipper, axisBreakVisuals));
    }

    /// <summary>
    /// Builds the bar points and total labels for all categories and reports which sides of the
    /// value axis clipped any of them.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint> DataPoints, ClippingTracker ClippingTracker) CalculateAllDataPoints(PlotVectorHorizontal vector, ChartFlowDirection direction, HorizontalCategoricalPlotSpace space, IMatrixInfoProvider info)
    {
        ValuePointContainerStacked<BarPoint> container = new(ValuePointOrderingMode.Category);
        // Cast throws if any category is not a waterfall category.
        IEnumerable<WaterfallCategory> categories = vector.Categories.Cast<WaterfallCategory>();
        ClippingTracker clippingTracker = new();

        if (direction == ChartFlowDirection.RightToLeft)
        {
            // For right-to-left flow the categories are visited in reverse, so points are added to
            // the container in visual order.
            categories = categories.Reverse();
        }

        foreach (WaterfallCategory category in categories)
        {
            // Categories whose cell guides are not valid get no bars or labels at all.
            HorizontalCellGuides cellGuides = CalculateCellGuidesForCategory(category, info);
            if (!cellGuides.IsValid)
            {
                continue;
            }

            (container, clippingTracker) = CalculatePointsForCategory(space, category.Offset, cellGuides, category, container, clippingTracker);
        }

        return (container, clippingTracker);
    }

    /// <summary>
    /// Horizontal extent of a category: it starts at its first column and covers span columns. For
    /// example, index 2 with span 2 sums the widths of columns 2 and 3.
    /// </summary>
    private static HorizontalCellGuides CalculateCellGuidesForCategory(WaterfallCategory category, IMatrixInfoProvider info)
    {
        int columnIndex = category.Index;
        int span = category.ChartDirectionSpan; // Space span

        double left = info.GetColumnLeft(columnIndex);
        double width = Enumerable.Range(columnIndex, span).Sum(x => info.GetColumnWidth(x));
        double right = left + width;

        return new HorizontalCellGuides(left, right, category.Margin);
    }

    /// <summary>
    /// Places one stacked bar segment in value space and clips both of its ends to the plot. The
    /// segment starts at the category offset plus the running mark of its sign and ends one value
    /// further on. For example, offset 100, positive mark 30 and value 20 give the span 130 to 150.
    /// </summary>
    private static (bool Valid, double Top, double Height) CalculateDataPointLocation(ChartDataPoint dp, HorizontalCategoricalPlotSpace space, double previousTop, ValueStack stack, ClippingTracker clippingTracker)
    {
        // Callers skip null points, so the zero fallback only matters for other callers.
        double value = dp.DataPoint ?? 0;

        double zeroMark = value >= 0
            ? stack.PositiveMark
            : stack.NegativeMark;

        (double newTop, ClippingLocation newTopClipping) = space.ValueClippedPosition(previousTop + zeroMark);
        if (newTopClipping != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(newTopClipping);
        }

        (double newBottom, ClippingLocation newBottomClipping) = space.ValueClippedPosition(previousTop + zeroMark + value);
        if (newBottomClipping != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(newBottomClipping);
        }

        // The ends are sorted so that the height is never negative, whatever the sign of the
        // value.
        double top = Math.Min(newTop, newBottom);
        double height = Math.Max(newTop, newBottom) - top;

        return
            (
                Valid: (newTopClipping == ClippingLocation.None && newBottomClipping == ClippingLocation.None) || !(newTopClipping == newBottomClipping),
                top,
                height
            );
    }

    /// <summary>
    /// Legacy break: when every category's dip value is positive, the value axis is cut from 0 to
    /// the smallest dip. The cut is made only if that dip would take more than 25 pixels. For
    /// example, a minimum dip of 10 at resolution 3 is 30 pixels, so it becomes a break drawn 25
    /// pixels tall.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, double resolution, AxisBreakKey key)
    {
        int renderBreakSize = 25;
        IEnumerable<double> cagrs = vector.Categories.OfType<WaterfallCategory>().Select(c => c.CalculateDipValue());

        if (cagrs.All(x => x.GreaterThan(0)))
        {
            double min = cagrs.Min();

            if (min * resolution > renderBreakSize)
            {
                return new AxisBreak(key, 0, min, renderBreakSize);
            }
        }

        return default;
    }

    /// <summary>
    /// Stacks the category's points in data order, each starting where the running positive or
    /// negative mark left off. It then adds the negative and positive total labels at the final
    /// marks.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint> DataPoints, ClippingTracker ClippingTracker) CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, double previousTop, HorizontalCellGuides cellGuides, WaterfallCategory category, ValuePointContainerStacked<BarPoint> container, ClippingTracker clippingTracker)
    {
        ValueStack stack = new();
        foreach (ChartDataPoint dataPoint in category.DataPoints)
        {
            // Null values and non-bar styles are skipped before the push, so they do not move the
            // stack.
            if (!dataPoint.DataPoint.HasValue)
            {
                continue;
            }

            if (dataPoint.Style is not BarPlotElementStyle style)
            {
                continue;
            }

            (bool valid, double newTop, double height) = CalculateDataPointLocation(dataPoint, space, previousTop, stack, clippingTracker);
            if (valid)
            {
                // Bars are centred in the safe cell area. For example, LeftSafe 10, RightSafe 110
                // and width 75 give left = 10 + 12.5 = 22.5.
                double width = GetWidth(style.Size, cellGuides);
                double left = cellGuides.LeftSafe + ((cellGuides.RightSafe - cellGuides.LeftSafe - width) / 2.0);

                BarPoint barPoint = new(new Rectangle(left, newTop, width, height), style, dataPoint.Label, dataPoint.CategoryIndex, dataPoint.SeriesIndex, dataPoint.DataPoint.Value, dataPoint.SeriesSyntaxNodePath);
                container.Add(barPoint);
            }

            // The value is pushed after placement, so the marks used for a segment never include
            // its own value. The push happens even when the segment was dropped as clipped, so
            // later segments still stack past it.
            stack.Push(dataPoint.DataPoint.Value);
        }

        // Constants are used by the clients when overlaying the chart, and they need to be exactly the same as is used
        // by us when we're rendering the chart. So, until we've got some more universal way of them updating to the same
        // value (for example a matrix metric), we'll have to do with rule "never change these constans unless you want
        // the client overlays look off"
        const double LabelMargin = 2;

        if (category.NegativeTotalChartLabel is not null)
        {
            // Totals sit at the category offset plus the final negative or positive mark.
            double totalValue = previousTop + stack.NegativeMark;

            LabelMapElement? label = CreateWaterfallTotalLabel(category.NegativeTotalChartLabel, totalValue, stack.NegativeMark, space, cellGuides, LabelMargin);

            if (label is not null)
            {
                container.Add(label);
            }
        }

        if (category.PositiveTotalChartLabel is not null)
        {
            double totalValue = previousTop + stack.PositiveMark;

            LabelMapElement? label = CreateWaterfallTotalLabel(category.PositiveTotalChartLabel, totalValue, stack.PositiveMark, space, cellGuides, LabelMargin);

            if (label is not null)
            {
                container.Add(label);
            }
        }

        return (container, clippingTracker);
    }

    /// <summary>
    /// Builds a category total label at a stacked total, or returns null when the total is clipped,
    /// so clipped totals get no label.
    /// </summary>
    private static LabelMapElement? CreateWaterfallTotalLabel(ChartLabel label, double totalValue, double segmentValue, HorizontalCategoricalPlotSpace space, HorizontalCellGuides cellGuides, double labelMargin = 2)
    {
        ClippedPosition clippedPosition = space.VerticalClippedPosition(totalValue);
        if (clippedPosition.ClippingLocation != ClippingLocation.None)
        {
            return null;
        }

        Size size = label.Size;

        // The label is centred on the full cell width, not on the safe width used for bars.
        double left = cellGuides.Left + (cellGuides.Width / 2);
        double barTop = clippedPosition.Position;

        // Always put it above the totalpoint regardless of direction
        int direction = segmentValue < 0 ? -1 : 1;
        // The label sits margin plus half its height away from the total point, on the side the
        // segment grows toward. For example, barTop 200, margin 2 and height 10 give top 193 for a
        // positive segment and 207 for a negative one.
        double top = barTop - ((labelMargin + (size.Height / 2)) * direction);

        var referencePoint = new Point(left, top);

        // Due to historical reasons we have this hack with labelplacementmanualrelative to try to find corresponding text on the image-side.
        // Completely arbitrary numbers but messing with them should not matter much.
        if (label.LabelPlacement is LabelPlacementManualRelative manual)
        {
            // For manually offset labels, the bounds are the reference point shifted by the
            // offset. The label is anchored back to the bar top and counts as outward when the
            // offset points the same way the segment grows.
            Point barTopReference = new(left, barTop);
            Rectangle initialLabelBounds = new(referencePoint + manual.Offset, size);

            // Clients do not take into account that we calculate left y,x based on topleft-corner, therefore we're
            // unable to find said text, therefore we are flagged as "extremely bad" in their case. Therefore, we need
            // to try to negate this damage for the time being...
            LabelAnchoring anchoring = LabelAnchoring.Create(
                atPoint: barTopReference,
                labelBounds: initialLabelBounds,
                isOutward: (manual.Offset.Dot(Vector.Up * direction)) > 0
            );

            return LabelMapElement.Create(label, initialLabelBounds)
                .WithAnchoring(anchoring, null);
        }

        // Without a manual placement, the label is created at the computed reference point.
        return LabelMapElement.Create(label, referencePoint);
    }

    /// <summary>
    /// Bar width from the style size, measured against the safe cell width. Automatic gives 75% of
    /// it, FitToContent a fixed 60, and Absolute is capped at it. Relative is a percentage, so 50
    /// against 80 gives 40. Any other state throws.
    /// </summary>
    private static double GetWidth(Oak.Core.Modification.ModableLength size, HorizontalCellGuides horizontalGuides)
    {
        const double c_automaticRelative = 0.75;
        const double c_defaultWidth = 60.0;

        return size.State switch
        {
            ModableLengthState.Automatic => c_automaticRelative * horizontalGuides.WidthSafe,
            ModableLengthState.FitToContent => c_defaultWidth,
            ModableLengthState.Absolute => Math.Min(size.Length, horizontalGuides.WidthSafe),
            ModableLengthState.Relative => (size.Length / 100.0) * horizontalGuides.WidthSafe,
            ModableLengthState.FitToSize => horizontalGuides.WidthSafe,
            _ => throw new InvalidOperationException("State must be set"),
        };
    }

    /// <summary>
    /// True only when the bar reaches past the origin line on both sides. For example, with origin
    /// 300 and thickness 2, the top must be above 299 and the bottom below 301.
    /// </summary>
    private bool IsCrossing(BarPoint barPoint, HorizontalOriginClipper originClipper, double origin)
    {
        return barPoint.Bounds.Top < origin - (originClipper.OriginThickness / 2.0)
            && barPoint.Bounds.Bottom > origin + (originClipper.OriginThickness / 2.0);
    }

    /// <summary>
    /// Builds the arrange map for a horizontal waterfall vector. Any other space or vector type
    /// returns the package unchanged.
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

        Rectangle drawAreaBounds = space.Bounds;

        PlotGuides guides = new(drawAreaBounds.Bottom, space.Origo.Y, drawAreaBounds.Top, PlotCutAway.FromSpace(space));
        HorizontalOriginClipper originClipper = HorizontalOriginClipper.Create(guides, vector.CategoryAxis, vector.OrigoLine);
        // The flow direction comes from a vector attribute and decides only the order in which
        // categories are visited.
        var direction = vector.GetAttribute<ChartFlowDirection>("Attribute_Waterfall_Direction");
        (ValuePointContainerStacked<BarPoint> categoryData, ClippingTracker clippingTracker) = CalculateAllDataPoints(vector, direction, space, plotPackage.Info);

        IPlotArrangeMap map = vectorPackage.ArrangeMap;
        // The bar and total-label elements are merged first, so the series elements, breaks and
        // labels built next can refer to the same points.
        map = map.Merge(categoryData.ArrangeMap);

        var axisBreaks = vector.GetAxisBreakVisuals();

        IEnumerable<WaterfallSeriesMapElement> dataValues = categoryData
            .Categories
            .SelectMany(category => ArrangeCategory(category, originClipper, axisBreaks, space.Origo.Y));

        map = map.AddRange(dataValues);

        // Axis-break visuals are built from the series elements just added, so this must run after
        // them.
        IPlotArrangeMap breakMap = AxisBreakResources.ArrangeAxisBreaks(dataValues, drawAreaBounds, space.ValueAxis, space.Origo.Y, ChartDirection.Vertical, vector.GetVisuals());
        map = map.AddRange(breakMap);

        IPlotArrangeMap labels = SeriesLabelModule.CreateHorizontalSeriesLabels(categoryData, space.Origo.Y, axisBreaks);
        map = map.Merge(labels);
        map = SeriesLabelModule.CreateFullSeriesLabels(map, categoryData, vector, space);
        map = map.AddRange(vector.ArrangeAxisClipping(clippingTracker, drawAreaBounds));
        // Total labels are pushed upward, after all series labels exist, so any adjustment takes
        // the full label set into account.
        map = SeriesLabelModule.PushTotalLabels(map, Vector.Up);
        // Auxiliaries come last so they are placed against the finished map of bars and labels.
        map = ArrangeAuxiliaries(map, plotPackage, vectorPackage, categoryData);

        return vectorPackage with { ArrangeMap = map };
    }

    /// <summary>
    /// Extra space needed below and above the data area for total labels and auxiliaries, found by
    /// widening the unclipped positions of the axis min and max.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        double dataMin = axis.CalculateUnclippedPosition(axis.MinValue);
        double dataMax = axis.CalculateUnclippedPosition(axis.MaxValue);

        double drawnMin = dataMin;
        double drawnMax = dataMax;

        foreach (WaterfallCategory waterfallCategory in vector.Categories.Cast<WaterfallCategory>())
        {
            (double min, double max) = PlotComponentResources.CalculateWaterfallMinMax(waterfallCategory);

            (double categoryMin, ClippingLocation minLocation) = axis.CalculateClippedPosition(min);
            // A category's negative total label extends the bottom only when its minimum is not
            // clipped, matching the labels that CreateWaterfallTotalLabel actually draws.
            if (minLocation == ClippingLocation.None)
            {
                double totalLabelHeight = LabelRenderingResource.CalculateTotalLabelHeight(waterfallCategory.NegativeTotalChartLabel);
                double totalLabelCategoryMin = categoryMin - totalLabelHeight;

                drawnMin = Math.Min(drawnMin, totalLabelCategoryMin);
            }

            (double categoryMax, ClippingLocation maxLocation) = axis.CalculateClippedPosition(max);
            if (maxLocation == ClippingLocation.None)
            {
                double categoryHeight = LabelRenderingResource.CalculateTotalLabelHeight(waterfallCategory.PositiveTotalChartLabel);
                double totalLabelCategoryMax = categoryMax + categoryHeight;

                drawnMax = Math.Max(drawnMax, totalLabelCategoryMax);
            }
        }

        // Of the auxiliaries, only value jumps, CAGR spans and value lines can add space, and only
        // above the data.
        foreach (IPlotAuxiliary auxiliary in vector.Auxiliaries)
        {
            switch (auxiliary)
            {
                case StackedValueJumpAuxiliary valueJump:
                {
                    SpacingData spacing = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(valueJump, vector, axis);
                    drawnMax = Math.Max(drawnMax, spacing.Top);
                    break;
                }

                case StackedCagrAuxiliary cagrSpan:
                {
                    SpacingData spacing = StackedCagrHorizontalComponent.Instance.CalculateSpacing(cagrSpan, vector, axis);
                    drawnMax = Math.Max(drawnMax, spacing.Top);
                    break;
                }

                case ValueLineAuxiliary valueLine:
                {
                    SpacingData spacing = ValueLineHorizontalComponent.Instance.CalculateSpacing(valueLine, vector, axis);
                    drawnMax = Math.Max(drawnMax, spacing.Top);
                    break;
                }
            }
        }

        // Each side is the overflow beyond the data range, never negative. For example, a data max
        // of 500 and a label reaching 510 give top 10.
        double bottom = Math.Max(0, dataMin - drawnMin);
        double top = Math.Max(0, drawnMax - dataMax);

        return new AuxiliarySpacing(bottom, top);
    }

    /// <summary>
    /// Only the vector's first axis break is read; its mode picks the legacy rule, the manual
    /// resolver, or no break.
    /// </summary>
    public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        ModableAxisBreak modableBreak = vector.AxisBreaks.First();

        switch (modableBreak.State)
        {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, resolution, modableBreak.AxisBreakKey);

            case AxisBreakMode.Manual:
                {
                    // Manual mode sets a minimum break size from the matrix layout before
                    // resolving the break against the data range.
                    double minBreakSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, modableBreak, ChartDirection.Horizontal);

                    return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<WaterfallCategory>().ToImmutableArray(), modableBreak, resolution, minBreakSize, dataMinValue, dataMaxValue);
                }

            default:
                return default;
        }
    }

    /// <summary>
    /// Value range across all categories, with each stacked min and max shifted by the category
    /// offset.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        IEnumerable<WaterfallCategory> categories = vector.Categories.Cast<WaterfallCategory>();

        // Starting both bounds at zero keeps zero in the range. For example, offset 100 with a
        // stacked min of -20 and max of 50 gives 80 to 150, widened to 0 to 150.
        double minValue = 0.0;
        double maxValue = 0.0;

        foreach (WaterfallCategory category in categories)
        {
            (double min, double max) = PlotComponentResources.CalculateStackedMinMax(category);

            minValue = Math.Min(minValue, min + category.Offset);
            maxValue = Math.Max(maxValue, max + category.Offset);
        }

        return (minValue, maxValue);
    }
}
