/*
 * Lays out a horizontal-direction waterfall chart in a categorical plot space. Arrange reads the
 * waterfall data from the first category and converts each run stack into bar rectangles and
 * running-total marks. It turns those into bar points, then adds bar elements, axis breaks, series
 * and full labels, clipping markers, auxiliaries, connectors and an invisible interaction source
 * to the arrange map. The arrange map is threaded through every step and replaced with each
 * returned map, while one ClippingTracker is shared by all run stacks to collect clipped ends. The
 * same type also reports the extra space that total labels and auxiliaries need, the axis break to
 * use, and the data value range.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Stateless layout component, so the single shared Instance is enough and construction is private.
/// </summary>
public sealed class WaterfallFlexHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
    public static readonly WaterfallFlexHorizontalPlotComponent Instance = new();

    /// <summary>
    /// Fraction of the safe cell width used for bars whose size is Automatic.
    /// </summary>
    private const double c_automaticRelative = 0.75;
    /// <summary>
    /// Fixed bar width used for FitToContent, whatever the cell width.
    /// </summary>
    private const double c_defaultWidth = 60;
    /// <summary>
    /// Gap between a stack's end and its total label.
    /// </summary>
    private const double c_totalLabelMargin = 2;

    private WaterfallFlexHorizontalPlotComponent()
    {
    }

    /// <summary>
    /// Arranges auxiliaries only for categorical vectors; any other vector returns the map
    /// unchanged. Each cluster is dispatched on its first member, so an empty cluster or an
    /// unlisted type reaches the default case and throws.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IValuePointContainer<BarPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
        {
            return arrangeMap;
        }

        foreach (var group in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
        {
            switch (group.FirstOrDefault())
            {
                case StackedValueJumpAuxiliary stackedValueJump:
                    arrangeMap = StackedValueJumpHorizontalComponent.Instance.Arrange(stackedValueJump, plotPackage, vectorPackage, arrangeMap);
                    break;

                case LevelDifferenceAuxiliary levelDifference:
                    // The level-difference component is built from the current bar points, so it
                    // sees the bar positions laid out earlier in Arrange.
                    arrangeMap = LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(levelDifference, plotPackage, vectorPackage, arrangeMap);
                    break;

                case StackedCagrAuxiliary stackedCagr:
                    arrangeMap = StackedCagrHorizontalComponent.Instance.Arrange(stackedCagr, plotPackage, vectorPackage, arrangeMap);
                    break;

                case ValueLineAuxiliary valueLine:
                    arrangeMap = ValueLineHorizontalComponent.Instance.Arrange(valueLine, plotPackage, vectorPackage, arrangeMap);
                    break;

                default:
                    throw new NotSupportedException($"Auxiliary type is unsupported [{group.FirstOrDefault()?.GetType()}]");
            }
        }

        return arrangeMap;
    }

    /// <summary>
    /// A category counts as empty when its values, with nulls taken as 0, sum to about zero; for
    /// example, +5 and -5 give an empty category. Every bar point in it then receives that flag.
    /// </summary>
    private static IEnumerable<WaterfallFlexStackletMapElement> ArrangeCategory(CategoryData<BarPoint> category, HorizontalOriginClipper originClipper, ImmutableArray<AxisBreakVisual> axisBreakVisuals, double origin)
    {
        var isEmpty = category.Values.Sum(c => c.Value ?? 0).IsCloseTo(0);

        return category.Values.Select(barPoint => new WaterfallFlexStackletMapElement(
            barPoint,
            isEmpty,
            IsCrossing(barPoint, originClipper, origin),
            ChartDirection.Horizontal,
            originClipper,
            axisBreakVisuals
        ));
    }

    /// <summary>
    /// Non-categorical vectors are skipped. Otherwise each connector is folded into the map one
    /// after another, all using the same category bounds.
    /// </summary>
    private static IPlotArrangeMap ArrangeConnectors(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, WaterfallData waterfallData, WaterfallValuePointContainer valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector)
        {
            return arrangeMap;
        }

        var connectors = waterfallData.GetAllConnectors().ToImmutableArray();
        // The category bounds are built once from the bar points and then reused for every
        // connector.
        var bounds = WaterfallCategoryBoundsLocator.CreateFrom(valuePoints);

        return connectors.Aggregate(arrangeMap, (current, connector) =>
            WaterfallConnectorHorizontalComponent.Instance.Arrange(connector, waterfallData, bounds, vectorPackage, valuePoints, current)
        );
    }

    /// <summary>
    /// Runs the layout pass over all run stacks in order. Each stack returns an updated tracker and
    /// map, and the next stack builds on those. Null waterfall data gives an empty collection and
    /// an unchanged map.
    /// </summary>
    private static (WaterfallValueStackCollection<ValueYCoordinate> StackCollection, ClippingTracker ClippingTracker, IPlotArrangeMap ArrangeMap) CalculateAllDataPoints(
        PlotVectorHorizontal vector,
        WaterfallData waterfallData,
        HorizontalCategoricalPlotSpace space,
        IMatrixInfoProvider info,
        IPlotArrangeMap oldArrangeMap)
    {
        var clippingTracker = new ClippingTracker();
        var builder = new WaterfallValueStackCollectionBuilder<ValueYCoordinate>();
        var arrangeMap = oldArrangeMap;

        if (waterfallData is null)
        {
            return (builder.ToImmutable(), clippingTracker, arrangeMap);
        }

        // Cast throws if any category is not a WaterfallFlexCategory.
        var cellGuides = CalculateCategoryCellGuides(vector.Categories.Cast<WaterfallFlexCategory>(), info);

        foreach (var runStack in waterfallData.RunStacks)
        {
            var (stack, tracker, mapElements) = CalculatePointsForRunStack(runStack, waterfallData, space, cellGuides, clippingTracker, arrangeMap);
            clippingTracker = tracker;
            builder.Push(stack);
            arrangeMap = mapElements;
        }

        return (builder.ToImmutable(), clippingTracker, arrangeMap);
    }

    /// <summary>
    /// Maps each category key to the horizontal cell guides for that category, so run stacks can
    /// look up their columns by key.
    /// </summary>
    private static ImmutableDictionary<StructureDimensionKey, HorizontalCellGuides> CalculateCategoryCellGuides(IEnumerable<WaterfallFlexCategory> categories, IMatrixInfoProvider info) =>
        categories
            .Select(x =>
            {
                var guides = CalculateCellGuidesForCategory(x, info);
                return new KeyValuePair<StructureDimensionKey, HorizontalCellGuides>(x.CategoryKey, guides);
            })
            .ToImmutableDictionary();

    /// <summary>
    /// A category covers span columns starting at its index. For example, index 2 with span 3 sums
    /// the widths of columns 2, 3 and 4; with 40 each, right is left + 120.
    /// </summary>
    private static HorizontalCellGuides CalculateCellGuidesForCategory(WaterfallFlexCategory category, IMatrixInfoProvider info)
    {
        var x = category.Index;
        var span = category.ChartDirectionSpan;
        var left = info.GetColumnLeft(x);
        var width = Enumerable.Range(x, span).Sum(x => info.GetColumnWidth(x));
        var right = left + width;

        return new HorizontalCellGuides(left, right, category.Margin);
    }

    /// <summary>
    /// Positive values stack on the positive mark and negative values on the negative mark. The bar
    /// runs from the base position to the position of base + value, so position is the smaller of
    /// the two and length is their difference. The result is valid when neither end is clipped, or
    /// when the ends clip on different sides. It is invalid only when both ends clip on the same
    /// side. Any clipping found is registered on the shared tracker.
    /// </summary>
    private static (bool isValid, double barPosition, double barLength) CalculateDataPointLocation(
        double dataValue,
        HorizontalCategoricalPlotSpace space,
        WaterfallValueStackBuilder<ValueYCoordinate> stack,
        ClippingTracker clippingTracker)
    {
        var baseValue = dataValue >= 0
            ? stack.PositiveMark.DataValue
            : stack.NegativeMark.DataValue;

        var (basePosition, baseClippingLocation) = space.ValueClippedPosition(baseValue);

        if (baseClippingLocation != ClippingLocation.NotClipped)
        {
            clippingTracker.RegisterClipping(baseClippingLocation);
        }

        var (targetPosition, targetClippingLocation) = space.ValueClippedPosition(baseValue + dataValue);

        if (targetClippingLocation != ClippingLocation.NotClipped)
        {
            clippingTracker.RegisterClipping(targetClippingLocation);
        }

        var position = Math.Min(basePosition, targetPosition);
        var length = Math.Max(basePosition, targetPosition) - position;

        return (
            baseClippingLocation == ClippingLocation.NotClipped && targetClippingLocation == ClippingLocation.NotClipped
            || baseClippingLocation != targetClippingLocation,
            position,
            length);
    }

    /// <summary>
    /// Legacy break. It is used only when every category's dip value is above 0. It cuts from 0 up
    /// to the smallest dip if that gap is wider than 25 units at the given resolution. For example,
    /// a smallest dip of 100 at resolution 0.5 gives 50 &gt; 25, so the break covers 0 to 100 and
    /// has size 25.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, double resolution, AxisBreakKey key)
    {
        const int c_minResolution = 25;

        var dips = vector.Categories
            .OfType<WaterfallFlexCategory>()
            .Select(c => c.CalculateDipValue());

        if (dips.All(x => x.GreaterThan(0)))
        {
            var minValue = dips.Min();

            if (minValue * resolution > c_minResolution)
            {
                return new AxisBreak(key, 0, minValue, c_minResolution);
            }
        }

        return null;
    }

    /// <summary>
    /// Layout pass for one run stack. It starts the stack builder at the run stack's base value,
    /// then pushes one stacklet per drawable data point and adds total labels to the map. If the
    /// category has no guides, or its guides are invalid, the stack is returned with no stacklets
    /// and no labels.
    /// </summary>
    private static (WaterfallValueStack<ValueYCoordinate> stack, ClippingTracker tracker, IPlotArrangeMap map) CalculatePointsForRunStack(
        WaterfallRunStack runStack,
        WaterfallData waterfallData,
        HorizontalCategoricalPlotSpace space,
        ImmutableDictionary<StructureDimensionKey, HorizontalCellGuides> cellGuides,
        ClippingTracker clippingTracker,
        IPlotArrangeMap arrangeMap)
    {
        var dataValuePosition = runStack.ValueAtBase();
        var clippedPosition = space.ValueClippedPosition(dataValuePosition);
        var baseMark = new ValueYCoordinate(dataValuePosition, clippedPosition.Position);
        var builder = new WaterfallValueStackBuilder<ValueYCoordinate>(runStack, baseMark);

        if (!cellGuides.TryGetValue(runStack.CategoryKey, out var horizontalGuides) || !horizontalGuides.IsValid)
        {
            return (builder.ToImmutable(), clippingTracker, arrangeMap);
        }

        foreach (var stacklet in runStack.Stacklets)
        {
            var dataPoint = stacklet.DataPoint;

            // Stacklets with no value, or without a bar style, are left out of the stack entirely.
            if (dataPoint.DataPoint is not { } dataValue
                || dataPoint.Style is not BarPlotElementStyle style)
            {
                continue;
            }

            var (valid, barPosition, barLength) = CalculateDataPointLocation(dataValue, space, builder, clippingTracker);

            var barWidth = GetWidth(style.Size, horizontalGuides);

            // Centres the bar inside the safe zone. For example, LeftSafe 100, RightSafe 180 and
            // width 60 give left = 100 + (80 − 60) / 2 = 110.
            var rectangleLeft = horizontalGuides.LeftSafe + ((horizontalGuides.RightSafe - horizontalGuides.LeftSafe - barWidth) / 2);

            var rectangle = new Rectangle(rectangleLeft, barPosition, barWidth, barLength);

            // The marks are read before Push, so the coordinate holds the running total including
            // this stacklet. A negative value takes the position + length end, and a positive one
            // takes the position end.
            var valueYCoordinate = dataValue < 0
                ? new ValueYCoordinate(builder.NegativeMark.DataValue + dataValue, barPosition + barLength)
                : new ValueYCoordinate(builder.PositiveMark.DataValue + dataValue, barPosition);

            var info = new StackletInfo<ValueYCoordinate>(stacklet, valueYCoordinate, rectangle, valid);

            builder.Push(info);
        }

        // The negative total label hangs off the negative mark pushed downward, and the positive
        // one off the positive mark pushed upward. A label whose mark is clipped returns null and
        // is not added.
        if (runStack.NegativeSumLabel is not null)
        {
            var labelMapElement = CreateWaterfallTotalLabel(runStack.NegativeSumLabel, builder.NegativeMark, Vector.Down, space, horizontalGuides, c_totalLabelMargin);

            if (labelMapElement is not null)
            {
                arrangeMap = arrangeMap.Add(labelMapElement);
            }
        }

        if (runStack.PositiveSumLabel is not null)
        {
            var labelMapElement = CreateWaterfallTotalLabel(runStack.PositiveSumLabel, builder.PositiveMark, Vector.Up, space, horizontalGuides, c_totalLabelMargin);

            if (labelMapElement is not null)
            {
                arrangeMap = arrangeMap.Add(labelMapElement);
            }
        }

        return (builder.ToImmutable(), clippingTracker, arrangeMap);
    }

    /// <summary>
    /// Second pass. It turns the laid-out stack coordinates into bar points, using the same
    /// null/style filter as the layout pass. Stacklets whose coordinates are not visible get no
    /// point.
    /// </summary>
    private WaterfallValuePointContainer CalculatePointsForRunStack(WaterfallRunStack runStack, WaterfallValueStackCollection<ValueYCoordinate> valueStackCollection, WaterfallValuePointContainer container)
    {
        var key = runStack.CategoryKey;

        foreach (var stacklet in runStack.Stacklets)
        {
            var dataPoint = stacklet.DataPoint;

            if (dataPoint.DataPoint is null
                || dataPoint.Style is not BarPlotElementStyle style)
            {
                continue;
            }

            var seriesKey = stacklet.SeriesKey;
            var coordinates = valueStackCollection.GetStacklet(key, seriesKey);

            if (!coordinates.IsVisible)
            {
                continue;
            }

            var point = new BarPoint(coordinates.Bounds, style, dataPoint.Label, dataPoint.CategoryIndex, dataPoint.SeriesIndex, dataPoint.DataPoint.Value, dataPoint.SeriesSyntaxNodePath);

            container.Add(key, seriesKey, point);
        }

        return container;
    }

    /// <summary>
    /// Collects bar points for all run stacks, ordered by category, into one container.
    /// </summary>
    private WaterfallValuePointContainer CreateValuePoints(WaterfallValueStackCollection<ValueYCoordinate> valueStackCollection, WaterfallData waterfallData)
    {
        var container = new WaterfallValuePointContainer(ValuePointOrderingMode.Category);

        foreach (var runStack in waterfallData.RunStacks)
        {
            container = CalculatePointsForRunStack(runStack, valueStackCollection, container);
        }

        return container;
    }

    /// <summary>
    /// Places a total label at the centre of the cell. The label is moved from the mark by the
    /// margin plus half the label height in the push direction. For example, margin 2 and height 12
    /// give 8. It returns null when the mark's value is clipped.
    /// </summary>
    private static LabelMapElement? CreateWaterfallTotalLabel(
        ChartLabel label,
        ValueYCoordinate totalMark,
        Vector labelPushDirection,
        HorizontalCategoricalPlotSpace space,
        HorizontalCellGuides cellGuides,
        double labelMargin = 2)
    {
        var clipped = space.VerticalClippedPosition(totalMark.DataValue);

        if (clipped.ClippingLocation != ClippingLocation.NotClipped)
        {
            return null;
        }

        var size = label.Size;

        var x = cellGuides.Left + (cellGuides.Width / 2);      // Center of category
        var y = clipped.Position;                              // This point is where the mark for the label is located
        var baseLabelHeight = labelMargin + (size.Height / 2); // The label height is added after 2 points are added as margin
        var baseLabelY = y + (labelPushDirection * baseLabelHeight).Y;

        var point = new Point(x, baseLabelY);

        // With manual relative placement, the offset moves the label box and an anchoring to the
        // unshifted mark is attached. The flag passed is true when the offset does not point along
        // the push direction, that is, when its dot product with that direction is ≤ 0.
        if (label.LabelPlacement is LabelPlacementManualRelative manualPlacement)
        {
            var anchorPoint = new Point(x, y);
            var virtualPosition = new Rectangle(point + manualPlacement.Offset, size);
            var anchoring = LabelAnchoring.Create(anchorPoint, virtualPosition, !(Vector.Dot(manualPlacement.Offset, labelPushDirection) > 0));

            return LabelMapElement.Create(label, virtualPosition).WithAnchoring(anchoring);
        }

        return LabelMapElement.Create(label, point);
    }

    /// <summary>
    /// Width rules, with WidthSafe 80 as the example. Automatic gives 0.75 × 80 = 60. Relative 25
    /// gives 25 / 100 × 80 = 20. Absolute 100 is capped to 80. FitToSize gives 80. FitToContent
    /// always gives 60. Any other state throws.
    /// </summary>
    private static double GetWidth(ModableLength size, HorizontalCellGuides horizontalGuides)
    {
        var width = size.State switch
        {
            ModableLengthState.Automatic => c_automaticRelative * horizontalGuides.WidthSafe,
            ModableLengthState.FitToContent => c_defaultWidth,
            ModableLengthState.Absolute => Math.Min(size.Length, horizontalGuides.WidthSafe),
            ModableLengthState.Relative => (size.Length / 100) * horizontalGuides.WidthSafe,
            ModableLengthState.FitToSize => horizontalGuides.WidthSafe,
            _ => throw new InvalidOperationException("State must be set"),
        };

        return width;
    }

    /// <summary>
    /// True only when the bar extends past both edges of the origin line's thickness band. For
    /// example, with origin 200 and thickness 4, the top must be below 198 and the bottom above
    /// 202.
    /// </summary>
    private static bool IsCrossing(BarPoint barPoint, HorizontalOriginClipper originClipper, double origin)
    {
        var yMin = barPoint.Bounds.Top;
        var yMax = barPoint.Bounds.Bottom;
        var clippingThickness = originClipper.OriginThickness;

        return yMin < origin - (clippingThickness / 2) && yMax > origin + (clippingThickness / 2);
    }

    #region Implementation of IPlotVectorComponent

    /// <summary>
    /// Only a horizontal categorical space with a PlotVectorHorizontal is handled; anything else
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

        var spaceBounds = space.Bounds;
        var guides = new PlotGuides(spaceBounds.Bottom, space.Origo.Y, spaceBounds.Top, PlotCutAway.FromSpace(space));

        // The clipper is built from the space's bottom, origin and top guides together with the
        // category axis and origin line.
        var originClipper = HorizontalOriginClipper.Create(guides, vector.CategoryAxis, vector.OrigoLine);

        var firstCategory = vector.Categories.FirstOrDefault();
        // Waterfall data is read from the first category only. If it is missing, nothing is
        // arranged.
        var waterfallData = (firstCategory as WaterfallFlexCategory)?.WaterfallData;

        if (waterfallData is null)
        {
            return vectorPackage;
        }

        var (valueStackCollection, clippingTracker, arrangeMap) = CalculateAllDataPoints(vector, waterfallData, space, plotPackage.Info, vectorPackage.ArrangeMap);

        var valuePoints = CreateValuePoints(valueStackCollection, waterfallData);
        // Merges the map entries held by the bar-point container into the main map.
        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

        var axisBreaks = vector.GetAxisBreakVisuals();

        // Built lazily, so it is enumerated again each time it is used, both by AddRange and by
        // ArrangeAxisBreaks.
        var dataElements = valuePoints.Categories.SelectMany(category => ArrangeCategory(category, originClipper, axisBreaks, space.Origo.Y));

        arrangeMap = arrangeMap.AddRange(dataElements);

        //visuals: categorical
        var axisBreakMapElements = AxisBreakResources.ArrangeAxisBreaks(dataElements, spaceBounds, space.ValueAxis, space.Origo.Y, ChartDirection.Horizontal, vector.GetVisuals());
        arrangeMap = arrangeMap.AddRange(axisBreakMapElements);

        //Series labels
        var seriesLabelMap = SeriesLabelModule.CreateHorizontalSeriesLabels(valuePoints, space.Origo.Y, axisBreaks);
        arrangeMap = arrangeMap.Merge(seriesLabelMap);

        //Full labels
        arrangeMap = SeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, space);

        // Adds the clipping markers for every clipping registered during the layout pass.
        var clippingMapElements = vector.ArrangeAxisClipping(clippingTracker, spaceBounds);
        arrangeMap = arrangeMap.AddRange(clippingMapElements);

        //Push Totals Positive and Negative
        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

        // Auxiliaries and then connectors are arranged after labels and clipping markers are
        // already in the map.
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

        //Connectors
        arrangeMap = ArrangeConnectors(arrangeMap, plotPackage, vectorPackage, waterfallData, valuePoints);

        // Arrange interaction source
        var zeroPosition = space.ValueClippedPosition(0);
        // The interaction source gets the waterfall data, the final stack coordinates and the
        // clipped position of value 0.
        var sourceArtifact = new WaterfallSourceArtifact(new WaterfallHorizontalConnectorInteractionPointCalculator(waterfallData, valueStackCollection, zeroPosition));
        var sourceMapElement = new WaterfallSourceMapElement(sourceArtifact);
        arrangeMap = arrangeMap.Add(sourceMapElement);

        // Returns a copy of the package in which only the arrange map is replaced.
        return vectorPackage with
        {
            ArrangeMap = arrangeMap
        };
    }

    #endregion Implementation of IPlotVectorComponent

    #region Implementation of IAuxiliaryProviderHorizontal

    /// <summary>
    /// Starts from the axis positions of MinValue and MaxValue. Each category whose lowest or
    /// highest value is unclipped widens these bounds by the height of its negative or positive
    /// total label. StackedValueJump, StackedCagr and ValueLine auxiliaries can raise the top bound
    /// further; other auxiliary types add nothing here. The two results are how far the bounds
    /// reach past the axis ends, never below 0. For example, zeroPosition 0 with minY −14 gives 14.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        var zeroPosition = axis.CalculateUnclippedPosition(axis.MinValue);
        var scalePosition = axis.CalculateUnclippedPosition(axis.MaxValue);

        var minY = zeroPosition;
        var maxY = scalePosition;

        foreach (var category in vector.Categories.Cast<WaterfallFlexCategory>())
        {
            var (minValue, maxValue) = PlotComponentResources.CalculateWaterfallMinMax(category);

            var (minYClipped, minYClippingLocation) = axis.CalculateClippedPosition(minValue);

            if (minYClippingLocation is ClippingLocation.NotClipped)
            {
                //Label are added after 2 points: the option is not there for the user to specify the margin, so it is 2 by default

                var labelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel, margin: 2);
                var top = minYClipped - labelHeight;

                minY = Math.Min(minY, top);
            }

            var (maxYClipped, maxYClippingLocation) = axis.CalculateClippedPosition(maxValue);

            if (maxYClippingLocation is ClippingLocation.NotClipped)
            {
                //Label are added after 2 points: the option is not there for the user to specify the margin, so it is 2 by default

                var labelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel, margin: 2);
                var top = maxYClipped + labelHeight;

                maxY = Math.Max(maxY, top);
            }
        }

        //check auxiliaries
        foreach (var auxiliary in vector.Auxiliaries)
        {
            switch (auxiliary)
            {
                case StackedValueJumpAuxiliary stackedValueJump:
                    {
                        var result = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(stackedValueJump, vector, axis);

                        maxY = Math.Max(maxY, result.Top);
                    }
                    break;

                case StackedCagrAuxiliary stackedCagr:
                    {
                        var result = StackedCagrHorizontalComponent.Instance.CalculateSpacing(stackedCagr, vector, axis);

                        maxY = Math.Max(maxY, result.Top);
                    }
                    break;

                case ValueLineAuxiliary valueLine:
                    {
                        var result = ValueLineHorizontalComponent.Instance.CalculateSpacing(valueLine, vector, axis);

                        maxY = Math.Max(maxY, result.Top);
                    }
                    break;
            }
        }

        var firstLowSpacing = Math.Max(0, zeroPosition - minY);
        var lowSpacing = Math.Max(0, maxY - scalePosition);

        return new AuxiliarySpacing(firstLowSpacing, lowSpacing);
    }

    #endregion Implementation of IAuxiliaryProviderHorizontal

    public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        // Only the first configured axis break is considered, and First throws if there is none.
        var modableBreak = vector.AxisBreaks.First();

        // Legacy and Manual modes are resolved. Any other mode returns default, which means no
        // break.
        return modableBreak.State switch
        {
            AxisBreakMode.Legacy => CalculateLegacyAxisBreak(vector, resolution, modableBreak.AxisBreakKey),
            AxisBreakMode.Manual => DefaultAxisBreakResolver.Resolve(
                vector.Categories.OfType<WaterfallFlexCategory>().ToImmutableArray(),
                modableBreak,
                resolution,
                AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, modableBreak, ChartDirection.Horizontal),
                dataMinValue,
                dataMaxValue
            ),
            _ => default,
        };
    }

    #region Implementation of IPlotValueProvider

    /// <summary>
    /// Returns (0, 0) when the first category is not a waterfall category. Otherwise it takes the
    /// range from that category's waterfall data.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        if (vector.Categories.FirstOrDefault() is not WaterfallFlexCategory category)
        {
            return (0, 0);
        }

        return category.WaterfallData.CalculateMinMax();
    }

    #endregion Implementation of IPlotValueProvider
}
