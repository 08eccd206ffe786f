/*
 * Lays out a waterfall chart whose categories stack along rows and whose values run along the
 * horizontal axis, and answers sizing and axis-break questions for it. Arrange first builds one
 * value stack per category, placing each stacklet from its category's running positive or negative
 * mark, and turns the stacks into value points. Bars, axis breaks, clipping marks, series and
 * total labels, auxiliaries, connectors, an interaction element and auxiliary shapes are then
 * added to one arrange map, whose result is assigned back after every step. A ClippingTracker
 * travels with the stacking so axis clipping can be drawn afterwards. CalculateAuxiliaryWidth,
 * CalculateAxisBreak and CalculateMinMax are queried separately, from the vector, axis and
 * resolution alone.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// A single shared, stateless instance lays out the chart, measures extra width for total labels
/// and auxiliaries, and resolves axis breaks and the value range.
/// </summary>
public sealed class WaterfallFlexVerticalPlotComponent : IPlotVectorComponent,
                                                         IAuxiliaryProviderVertical,
                                                         IPlotValueProvider,
                                                         IAxisBreakProviderVertical
{
    /// <summary>
    /// The private constructor makes this the only instance, and every member works from its
    /// arguments alone.
    /// </summary>
    public static readonly WaterfallFlexVerticalPlotComponent Instance = new WaterfallFlexVerticalPlotComponent();

    /// <summary>
    /// Fraction of a cell's safe height used for bars sized Automatic; for example, a safe height
    /// of 40 gives bars 30 high.
    /// </summary>
    private const double c_automaticRelative = 0.75;
    /// <summary>
    /// Bar height for FitToContent, which ignores the cell's size.
    /// </summary>
    private const double c_defaultHeight = 60.0;
    /// <summary>
    /// Gap between a total mark and its label. CalculateAuxiliaryWidth measures with the same
    /// value, so the reserved width matches where labels are placed.
    /// </summary>
    private const double c_totalLabelMargin = 2.0;

    private WaterfallFlexVerticalPlotComponent()
    {
    }

    /// <summary>
    /// A map comes back unchanged unless the vector is categorical. Clusters of several auxiliaries
    /// are handled only when the first is a stacked value jump and are otherwise passed over. A
    /// lone auxiliary is sent to the component for its type, and any other type throws
    /// NotSupportedException.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap,
                                                      PlotArrangePackage plotPackage,
                                                      PlotVectorArrangePackage vectorPackage,
                                                      IValuePointContainer<BarPoint> valuePoints)
    {
        if (!(vectorPackage.PlotVector is ICategoricalPlotVector categoricalVector))
        {
            return arrangeMap;
        }

        var clusters = Modules.AuxiliaryModule.OrderAndClusterAuxiliaries(categoricalVector);

        foreach (var cluster in clusters)
        {
            var first = cluster.FirstOrDefault();

            // Skip(1).Any() tests for a second member without counting the whole cluster; an empty
            // cluster also counts as single, and its null first element falls to the throwing
            // default below.
            var isSingle = !cluster.Skip(1).Any();

            if (!isSingle)
            {
                arrangeMap = first switch
                             {
                                 StackedValueJumpAuxiliary => StackedValueJumpVerticalComponent.Instance.ArrangeCluster(cluster, plotPackage, vectorPackage, arrangeMap),
                                 _                         => arrangeMap //We only have ValueJump at this time
                             };
                continue;
            }

            arrangeMap = first switch
                         {
                             StackedValueJumpAuxiliary c   => StackedValueJumpVerticalComponent.Instance.Arrange(c, plotPackage, vectorPackage, arrangeMap),
                             LevelDifferenceAuxiliary c    => LevelDifferenceVerticalComponent.FromBarPoint(valuePoints).Arrange(c, plotPackage, vectorPackage, arrangeMap),
                             StackedCagrAuxiliary c        => StackedCagrVerticalComponent.Instance.Arrange(c, plotPackage, vectorPackage, arrangeMap),
                             ValueLineAuxiliary c          => ValueLineVerticalComponent.Instance.Arrange(c, plotPackage, vectorPackage, arrangeMap),
                             _                             => throw new NotSupportedException($"Auxiliary type is unsupported [{first?.GetType()}]")
                         };
        }

        return arrangeMap;
    }

    /// <summary>
    /// isEmpty is set when a category's values, with nulls taken as zero, sum to roughly zero, for
    /// example +5 and -5. Such a category is flagged empty even though its bars are drawn.
    /// </summary>
    private static IEnumerable<WaterfallFlexStackletMapElement> ArrangeCategory(CategoryData<BarPoint> category,
                                                                                VerticalOriginClipper originClipper,
                                                                                ImmutableArray<AxisBreakVisual> axisBreakVisuals,
                                                                                double origin)
    {
        var isEmpty = category.Values.Sum(c => c.Value ?? 0).IsCloseTo(0);
        // Each bar becomes one stacklet element that carries the empty flag, whether it straddles
        // the origin, the clipper and the axis-break visuals.
        return category.Values.Select((barPoint) => new WaterfallFlexStackletMapElement(barPoint, isEmpty, IsCrossing(barPoint, originClipper, origin), ChartDirection.Vertical, originClipper, axisBreakVisuals));
    }

    /// <summary>
    /// Connectors are gathered from every waterfall category in category order. One bounds locator,
    /// built from the value points, is shared by all of them, and each connector's arrange result
    /// feeds the next.
    /// </summary>
    private static IPlotArrangeMap ArrangeConnectors(IPlotArrangeMap arrangeMap, PlotVectorArrangePackage vectorPackage, WaterfallData waterfallData, WaterfallValuePointContainer valuePoints)
    {
        if (!(vectorPackage.PlotVector is ICategoricalPlotVector categoricalVector))
        {
            return arrangeMap;
        }

        var connectors = categoricalVector.Categories.OfType<WaterfallFlexCategory>().SelectMany((x) => x.Connectors).ToImmutableArray();

        var boundsLocator = AuxiliaryComponents.WaterfallCategoryBoundsLocator.CreateFrom(valuePoints);

        foreach (var connectorResult in connectors)
        {
            arrangeMap = AuxiliaryComponents.WaterfallConnectorVerticalComponent.Arrange(connectorResult, waterfallData, boundsLocator, vectorPackage, arrangeMap);
        }

        return arrangeMap;
    }

    /// <summary>
    /// Cell guides for all categories are computed up front. Categories are then stacked in order,
    /// passing the clipping tracker and arrange map from one to the next. Cast throws if any
    /// category is not a WaterfallFlexCategory.
    /// </summary>
    private static (WaterfallValueStackCollection<ValueXCoordinate> stacks, ClippingTracker clippingTracker, IPlotArrangeMap arrangeMap) CalculateAllDataPoints(PlotVectorVertical vector, VerticalCategoricalPlotSpace space, IMatrixInfoProvider info, IPlotArrangeMap oldArrangeMap)
    {
        var clippingTracker = new ClippingTracker();
        var builder = new WaterfallValueStackCollectionBuilder<ValueXCoordinate>();
        var arrangeMap = oldArrangeMap;

        var flexCategories = vector.Categories.Cast<WaterfallFlexCategory>();

        var cellGuides = CalculateCategoryCellGuides(flexCategories, info);

        foreach (var category in flexCategories)
        {
            var (stack, newTracker, newArrangeMap) = CalculatePointsForRunStack(category, space, cellGuides, clippingTracker, arrangeMap);

            clippingTracker = newTracker;
            builder.Push(stack);
            arrangeMap = newArrangeMap;
        }

        return (builder.ToImmutable(), clippingTracker, arrangeMap);
    }

    /// <summary>
    /// Keyed by CategoryKey, so CalculatePointsForRunStack can look up each category's vertical
    /// band.
    /// </summary>
    private static ImmutableDictionary<StructureDimensionKey, VerticalCellGuides> CalculateCategoryCellGuides(IEnumerable<WaterfallFlexCategory> categories, IMatrixInfoProvider info)
    {
        return categories.Select((x) =>
                                  {
                                      var cell = CalculateCellGuidesForCategory(x, info);
                                      return new KeyValuePair<StructureDimensionKey, VerticalCellGuides>(x.CategoryKey, cell);
                                  }).ToImmutableDictionary();
    }

    /// <summary>
    /// A category covers ChartDirectionSpan rows from Index. bottom holds the summed heights of
    /// those rows, so hmm is the band's lower edge. For example, start 2, row top 100 and heights
    /// 30 and 20 give 150.
    /// </summary>
    private static VerticalCellGuides CalculateCellGuidesForCategory(WaterfallFlexCategory category, IMatrixInfoProvider info)
    {
        var start = category.Index;
        var length = category.ChartDirectionSpan;

        var top = info.GetRowTop(start);
        var bottom = Enumerable.Range(start, length).Sum(x => info.GetRowHeight(x));

        var hmm = top + bottom;

        return new VerticalCellGuides(top, hmm, category.Margin);
    }

    /// <summary>
    /// The bar runs from the running mark for the value's sign to that mark plus the value. For
    /// example, a positive mark of 10 and a value of 5 span the positions of 10 and 15. Both ends
    /// are clipped, and any clipping is recorded on the shared tracker.
    /// </summary>
    private static (bool, double position, double length) CalculateDataPointLocation(double dataValue, VerticalCategoricalPlotSpace space, WaterfallValueStackBuilder<ValueXCoordinate> stack, ClippingTracker clippingTracker)
    {
        var markValue = dataValue >= 0 ? stack.PositiveMark.DataValue : stack.NegativeMark.DataValue;

        var (positionMark, clippingMark) = space.ValueClippedPosition(markValue);
        if (clippingMark != ClippingLocation.None) clippingTracker.RegisterClipping(clippingMark);

        var (position, clippingValue) = space.ValueClippedPosition(markValue + dataValue);
        if (clippingValue != ClippingLocation.None) clippingTracker.RegisterClipping(clippingValue);

        var min = Math.Min(positionMark, position);
        var length = Math.Max(positionMark, position) - min;
        // The edge is visible unless both ends are clipped on the same side, which means the bar
        // lies wholly outside the plot.
        bool isEdgeVisible = (clippingMark == ClippingLocation.None && clippingValue == ClippingLocation.None) || clippingMark != clippingValue;

        return (isEdgeVisible, min, length);
    }

    /// <summary>
    /// Breaks the axis between 0 and the smallest dip value only when every waterfall category dips
    /// above zero. The smallest dip times the resolution must also exceed 25. For example, dips 40
    /// and 60 at resolution 1 give a break from 0 to 40 of size 25. Without categories, or with any
    /// dip at or below zero, the result is null.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector, double resolution, AxisBreakKey key)
    {
        var minimumSize = 25;

        var values = vector.Categories.OfType<WaterfallFlexCategory>().Select((c) => c.CalculateDipValue());

        if (values.Any() && values.All((x) => x.GreaterThan(0))) {

            double min = values.Min();

            if (min * resolution > minimumSize)
            {
                return new AxisBreak(key, 0, min, minimumSize);
            }
        }

        return default;
    }

    /// <summary>
    /// The stack starts at the category's base value. Without a valid cell guide only that base is
    /// returned, with no stacklets and no total labels. Stacklets without a bar style are skipped,
    /// and a null value counts as zero.
    /// </summary>
    private static (WaterfallValueStack<ValueXCoordinate> stack, ClippingTracker clippingTracker, IPlotArrangeMap arrangeMap) CalculatePointsForRunStack(WaterfallFlexCategory category, VerticalCategoricalPlotSpace space, ImmutableDictionary<StructureDimensionKey, VerticalCellGuides> cellGuides, ClippingTracker clippingTracker, IPlotArrangeMap arrangeMap)
    {
        var baseValue = category.BaseValue;
        var (basePosition, baseClippingLocation) = space.ValueClippedPosition(baseValue);

        //Base
        var base_ = new ValueXCoordinate(baseValue, basePosition);
        var stackBuilder = new WaterfallValueStackBuilder<ValueXCoordinate>(category.CategoryKey, category.Index, base_);

        if (!cellGuides.TryGetValue(category.CategoryKey, out var cellGuide) || !cellGuide.IsValid)
        {
            return (stackBuilder.ToImmutable(), clippingTracker, arrangeMap);
        }

        foreach (var stackletResult in category.Stacklets)
        {
            if (!(stackletResult.DataPoint.Style is BarPlotElementStyle barStyle)) continue;

            var value = stackletResult.StackletData.Value ?? 0;

            // Each location is computed against the builder's marks as they stand before this
            // stacklet is pushed.
            var (isVisible, position, length) = CalculateDataPointLocation(value, space, stackBuilder, clippingTracker);

            var size = GetHeight(barStyle.Size, cellGuide);
            // Centres the bar in the safe band; for example, TopSafe 100, BottomSafe 140 and size
            // 30 give a top of 105.
            var top = cellGuide.TopSafe + ((cellGuide.BottomSafe - cellGuide.TopSafe - size) / 2);
            var bounds = new Rectangle(position, top, length, size);

            // The stacklet's end coordinate is the left edge of a negative bar and the right edge
            // of a positive one, since position is always the smaller end.
            var topValue = value < 0 ? new ValueXCoordinate(stackBuilder.NegativeMark.DataValue + value, position) : new ValueXCoordinate(stackBuilder.PositiveMark.DataValue + value, position + length);

            var stackletInfo = new StackletInfo<ValueXCoordinate>(stackletResult, topValue, bounds, isVisible);
            stackBuilder.Push(stackletInfo);
        }

        //Total labels
        if (category.NegativeTotalChartLabel is { } negativeTotalLabel)
        {
            // Negative totals are pushed left of their mark and positive ones right. A null result
            // means the anchor was clipped, and nothing is added.
            var mapElement = CreateWaterfallTotalLabel(negativeTotalLabel, stackBuilder.NegativeMark, Vector.Left, space, cellGuide);
            if (mapElement != null) arrangeMap = arrangeMap.Add(mapElement);
        }

        //Total labels
        if (category.PositiveTotalChartLabel is { } positiveTotalLabel)
        {
            var mapElement = CreateWaterfallTotalLabel(positiveTotalLabel, stackBuilder.PositiveMark, Vector.Right, space, cellGuide);
            if (mapElement != null) arrangeMap = arrangeMap.Add(mapElement);
        }

        return (stackBuilder.ToImmutable(), clippingTracker, arrangeMap);
    }

    /// <summary>
    /// Folds every stack, in collection order, into one container ordered by category.
    /// </summary>
    private static WaterfallValuePointContainer CreateValuePoints(WaterfallValueStackCollection<ValueXCoordinate> valueStackCollection)
    {
        var container = new WaterfallValuePointContainer(ValuePointOrderingMode.Category);

        foreach (var valueStack in valueStackCollection.Stacks)
        {
            container = valueStack.CalculatePointsForRunStack(container);
        }

        return container;
    }

    /// <summary>
    /// The label is centred margin plus half its width from the total's horizontal position, in the
    /// push direction, and vertically on the full cell rather than the safe band. For example,
    /// position 200, width 40 and margin 2 pushed right give x 222. A clipped anchor yields null.
    /// </summary>
    private static LabelMapElement? CreateWaterfallTotalLabel(ChartLabel label, ValueXCoordinate totalMark, Vector labelPushDirection, VerticalCategoricalPlotSpace space, VerticalCellGuides cellGuides, double labelMargin = c_totalLabelMargin)
    {
        var position = space.HorizontalClippedPosition(totalMark.DataValue);

        //If anchor is clipped, then don't render
        if (position.ClippingLocation != ClippingLocation.None)
        {
            return null;
        }

        var size = label.Size;

        var markY = cellGuides.Top + (cellGuides.Height / 2);

        var marginPush = labelMargin + (size.Width / 2);
        var labelPushDistance = labelPushDirection * marginPush;
        var labelX = position.Position + labelPushDistance.X;
        var labelY = markY;

        var labelPosition = new Point(labelX, labelY);

        //If we have manual placement, we should for now only apply adjusting the location inside the anchor point, since we don't
        //have enough information to do any arrow or similar yet.
        if (label.LabelPlacement is LabelPlacementManualRelative manualRelative)
        {
            // With a manual offset, the label's bounds are moved by that offset and anchored back
            // to the mark. The flag is true when the offset points along the push direction.
            var point = new Point(position.Position, markY);
            var bounds = new Rectangle(labelPosition + manualRelative.Offset, size);

            var anchoring = LabelAnchoring.Create(
                                                  point,
                                                  bounds,
                                                  Vector.Dot(manualRelative.Offset, labelPushDirection) > 0, //Only used for Right/Left arrow placement
                                                  default //Path detection for arrows not used (no delta)
                                                 );

            return LabelMapElement.Create(label, bounds).WithAnchoring(anchoring);
        }

        return LabelMapElement.Create(label, labelPosition);
    }

    /// <summary>
    /// Turns the style's size into a bar height. Relative 50 with a safe height of 40 gives 20, and
    /// Absolute is capped at the safe height. An unset state throws.
    /// </summary>
    private static double GetHeight(ModableLength size, VerticalCellGuides verticalGuides)
    {
        return size.State switch
        {
            //Relative to the default/typical row height
            ModableLengthState.Automatic => c_automaticRelative * verticalGuides.HeightSafe,
            ModableLengthState.FitToContent => c_defaultHeight,
            ModableLengthState.Absolute => Math.Min(size.Length, verticalGuides.HeightSafe),
            ModableLengthState.Relative => (size.Length / 100.0) * verticalGuides.HeightSafe,
            ModableLengthState.FitToSize => verticalGuides.HeightSafe,
            _ => throw new InvalidOperationException("State must be set"),
        };
    }

    /// <summary>
    /// A bar crosses the origin only if it reaches past both sides of the origin line's thickness.
    /// With origin 100 and thickness 2, a bar from 90 to 110 crosses and one from 100 to 110 does
    /// not.
    /// </summary>
    private static bool IsCrossing(BarPoint barPoint, VerticalOriginClipper originClipper, double origin)
    {
        return barPoint.Bounds.Left < origin - (originClipper.OriginThickness / 2) &&
               barPoint.Bounds.Right > origin + (originClipper.OriginThickness / 2);
    }

    #region Vectorized

    /// <summary>
    /// The package comes back unchanged unless the space and vector have the expected types and the
    /// first category is a waterfall category with waterfall data. That first category's data then
    /// serves the connectors and the interaction element.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace space) return vectorPackage;
        if (vectorPackage.PlotVector is not PlotVectorVertical vector) return vectorPackage;

        var bounds = space.Bounds;

        var plotGuides = new PlotGuides(bounds.Left, space.Origo.X, bounds.Right, PlotCutAway.FromSpace(space));

        var originClipper = VerticalOriginClipper.Create(plotGuides, vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);

        if (vector.Categories.FirstOrDefault() is not WaterfallFlexCategory { WaterfallData: { } waterfallData }) return vectorPackage;

        // Stacking must come first: value points, bars, labels, auxiliaries, connectors and the
        // interaction calculator all read its results.
        var (stacks, clippingTracker, arrangeMap) = CalculateAllDataPoints(vector, space, plotPackage.Info, vectorPackage.ArrangeMap);

        var valuePoints = CreateValuePoints(stacks);

        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

        var axisBreaks = vector.GetAxisBreakVisuals();

        //Create all bars
        var barMapElements = valuePoints.Categories.SelectMany((category) => ArrangeCategory(category, originClipper, axisBreaks, space.Origo.X));

        arrangeMap = arrangeMap.AddRange(barMapElements);

        //Arrange axis breaks
        var axisBreakElements = Modules.AxisBreakModule.ArrangeAxisBreaks(barMapElements,
                                                                          space,
                                                                          space.ValueAxis,
                                                                          ChartDirection.Vertical,
                                                                          vector.GetVisuals());

        arrangeMap = arrangeMap.AddRange(axisBreakElements);

        // Draws clipping marks for every end recorded by the tracker during stacking.
        arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, bounds);

        // Series labels
        var seriesLabels = Modules.SeriesLabelModule.CreateVerticalSeriesLabels(valuePoints, space.Origo.X, axisBreaks);
        arrangeMap = arrangeMap.Merge(seriesLabels);

        arrangeMap = Modules.FullSeriesLabelModule.CreateFullSeriesLabels(arrangeMap,
                                                                          valuePoints,
                                                                          vector,
                                                                          space);

        // Total labels are pushed right only after series and full series labels are in the map.
        arrangeMap = Modules.SeriesLabelModule.PushTotalLabels(arrangeMap, Dratanor.Library.Geometry.Vector.Right);

        //Auxiliaries
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

        //Connectors
        arrangeMap = ArrangeConnectors(arrangeMap, vectorPackage, waterfallData, valuePoints);

        // The clipped position of zero on the value axis gives the interaction calculator its base
        // level.
        var baseLevelOnXAxis = space.ValueClippedPosition(0);
        var sourceArtifact = new WaterfallSourceArtifact(new WaterfallVerticalConnectorInteractionPointCalculator(waterfallData, stacks, baseLevelOnXAxis));

        var interactionArea = new WaterfallSourceMapElement(sourceArtifact);
        arrangeMap = arrangeMap.Add(interactionArea);

        arrangeMap = Dratanor.Oak.Core.PlotRendering.Modules.AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);

        // Returns a copy of the package that carries the new arrange map.
        return vectorPackage with
               {
                   ArrangeMap = arrangeMap
               };
    }

    #endregion

    #region AuxiliaryProvider

    /// <summary>
    /// Extra room is measured outside the value axis range. Where a category's extreme end is
    /// unclipped, its total label width widens the left or right side, and each auxiliary's
    /// measured spacing can widen the right. For example, an axis from 0 to 500 with a maximum at
    /// 480 and a label 40 wide gives right 520, so rightSpacing is 20.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
    {
        var minPosition = axis.CalculateUnclippedPosition(axis.MinValue);
        var maxPosition = axis.CalculateUnclippedPosition(axis.MaxValue);

        double left = minPosition;
        double right = maxPosition;

        foreach (var category in vector.Categories.Cast<WaterfallFlexCategory>())
        {
            var (min, max) = PlotComponentResources.CalculateWaterfallMinMax(category);

            var (minPosition2, clipping1) = axis.CalculateClippedPosition(min);
            if (clipping1 == ClippingLocation.None)
            {
                var minLabelSize = LabelRenderingResource.CalculateTotalLabelWidth(category.NegativeTotalChartLabel, c_totalLabelMargin);
                var extraLeft = minPosition2 - minLabelSize;
                left = Math.Min(left, extraLeft);
            }

            var (maxPosition2, clipping2) = axis.CalculateClippedPosition(max);
            if (clipping2 == ClippingLocation.None)
            {
                var maxLabelSize = LabelRenderingResource.CalculateTotalLabelWidth(category.PositiveTotalChartLabel, c_totalLabelMargin);
                var extraRight = maxPosition2 + maxLabelSize;
                right = Math.Max(right, extraRight);
            }
        }

        //Groups are not coupled to bars, so they might actually extend past the bars, therefore we need to check the widths
        foreach (var auxiliary in vector.Auxiliaries)
        {
            SpacingData spacing;
            switch (auxiliary)
            {
                case StackedValueJumpAuxiliary valueJump:
                    spacing = Dratanor.Oak.Core.PlotRendering.StackedValueJumpVerticalComponent.Instance.MeasureSpacing(valueJump, vector, axis);
                    break;
                case StackedCagrAuxiliary cagr:
                    spacing = Dratanor.Oak.Core.PlotRendering.StackedCagrVerticalComponent.Instance.MeasureSpacing(cagr, vector, axis);
                    break;
                case ValueLineAuxiliary valueLine:
                    spacing = Dratanor.Oak.Core.PlotRendering.ValueLineVerticalComponent.Instance.MeasureSpacing(valueLine, vector, axis);
                    break;
                default:
                    continue;
            }

            //Horizontal Left -> Width
            right = Math.Max(right, spacing.Left);
        }

        // Both sides are clamped at zero, so content inside the axis never shrinks the spacing.
        var leftSpacing = Math.Max(0, minPosition - left);
        var rightSpacing = Math.Max(0, right - maxPosition);

        return new AuxiliarySpacing(leftSpacing, rightSpacing);
    }

    #endregion

    #region IValuePointProvider

    /// <summary>
    /// Only the vector's first axis break is considered, and First throws if there is none. Legacy
    /// uses the dip rule above, Manual resolves with a calculated minimum size, and NoBreak or any
    /// other state gives null.
    /// </summary>
    public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        var axisBreak = vector.AxisBreaks.First();

        switch(axisBreak.State)
        {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, resolution, axisBreak.AxisBreakKey);

            case AxisBreakMode.Manual:
                var minimumSize = Dratanor.Oak.Core.PlotRendering.Axes.AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, axisBreak, ChartDirection.Vertical);
                return Dratanor.Oak.Core.PlotRendering.Axes.DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<WaterfallFlexCategory>().ToImmutableArray(), axisBreak, resolution, minimumSize, dataMinValue, dataMaxValue);

            case AxisBreakMode.NoBreak:
                return null;
        }

        return null;
    }

    /// <summary>
    /// The range comes from the first category's waterfall data, or (0, 0) when that category is
    /// missing or not a waterfall category.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        var category = vector.Categories.FirstOrDefault() as WaterfallFlexCategory;
        if(category is null)
        {
            return (0, 0);
        }

        return category.WaterfallData.CalculateMinMax();
    }

    #endregion
}
