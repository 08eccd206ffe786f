/*
 * Lays out a horizontal flex waterfall chart by turning each WaterfallFlexCategory into a stack of
 * bar rectangles, then adding labels, axis breaks, clipping marks, auxiliaries, connectors and a
 * source element to the plot's arrange map. Arrange drives the flow. CalculateAllDataPoints walks
 * the categories in order, passing one ClippingTracker and the growing arrange map through
 * CalculatePointsForRunStack, which places each stacklet against the stack's current positive or
 * negative mark. The finished stacks become value points, which the later label, auxiliary and
 * connector steps read. The other public methods answer layout questions: the extra space needed
 * beyond the axis ends, the axis break to apply, and the value range.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Size = Dratanor.Library.Geometry.Size;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class WaterfallFlexHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
    /// <summary>
    /// Fraction of the cell's safe width used as the bar width when the bar size is Automatic; a
    /// safe width of 80 gives a bar 60 wide.
    /// </summary>
    private const double c_automaticRelative = 0.75;
    /// <summary>
    /// Fixed bar width returned for FitToContent, whatever the cell width.
    /// </summary>
    private const double c_defaultWidth = 60;
    /// <summary>
    /// Gap between a total label and its stack mark; used both when placing total labels and when
    /// CalculateAuxiliaryHeight reserves room for them, so the two calculations agree.
    /// </summary>
    private const double c_totalLabelMargin = 2;

    /// <summary>
    /// Shared instance; the class has no fields, so every call depends only on its arguments.
    /// </summary>
    public static readonly WaterfallFlexHorizontalPlotComponent Instance = new();

    private WaterfallFlexHorizontalPlotComponent()
    {
    }

    /// <summary>
    /// Arranges the vector's auxiliaries in the grouping AuxiliaryModule returns, feeding each
    /// result map into the next step; a vector that is not categorical gets the map back unchanged.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IValuePointContainer<BarPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
        {
            return arrangeMap;
        }

        foreach (IEnumerable<IPlotAuxiliary?> pair in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
        {
            IPlotAuxiliary? firstAux = pair.FirstOrDefault();
            // A group with two or more entries is a cluster; only clusters led by a
            // StackedValueJumpAuxiliary are arranged, and other clusters leave the map as it was.
            bool isPair = pair.Skip(1).Any();

            // A single auxiliary is dispatched by its type. LevelDifference builds its component
            // from the bar points, and any other type, or a null entry, throws
            // NotSupportedException.
            arrangeMap = isPair
                        ? firstAux is StackedValueJumpAuxiliary
                            ? StackedValueJumpHorizontalComponent.Instance.ArrangeCluster(pair, plotPackage, vectorPackage, arrangeMap)
                            : arrangeMap
                        : firstAux switch
                          {
                              StackedValueJumpAuxiliary aux => StackedValueJumpHorizontalComponent.Instance.Arrange(aux, plotPackage, vectorPackage, arrangeMap),
                              LevelDifferenceAuxiliary aux => LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(aux, plotPackage, vectorPackage, arrangeMap),
                              StackedCagrAuxiliary aux => StackedCagrHorizontalComponent.Instance.Arrange(aux, plotPackage, vectorPackage, arrangeMap),
                              ValueLineAuxiliary aux => ValueLineHorizontalComponent.Instance.Arrange(aux, plotPackage, vectorPackage, arrangeMap),
                              _ => throw new NotSupportedException($"Auxiliary type is unsupported [{firstAux?.GetType()}]")
                          };
        }

        return arrangeMap;
    }

    /// <summary>
    ///     Arranges a <see cref="CategoryData{T}" />.
    /// </summary>
    /// <param name="category">The <see cref="CategoryData{T}" /> instance.</param>
    /// <param name="originClipper">The <see cref="HorizontalOriginClipper" /> instance.</param>
    /// <param name="axisBreakVisuals">Axis breaks during rendering.</param>
    /// <param name="origin">The origin height.</param>
    /// <returns>The enumerable of <see cref="WaterfallFlexStackletMapElement">stacklets</see>.</returns>
    private static IEnumerable<WaterfallFlexStackletMapElement> ArrangeCategory(CategoryData<BarPoint> category, HorizontalOriginClipper originClipper, ImmutableArray<AxisBreakVisual> axisBreakVisuals, double origin)
    {
        // A category counts as empty when its values, with missing ones taken as 0, sum to about
        // zero; values +5 and -5 make it empty, and every element of the category gets that flag.
        bool isEmpty = category.Values.Sum(c => c.Value ?? 0).IsCloseTo(0);
        // Each bar point becomes one map element, and the origin-crossing test is done per point.
        return category.Values.Select(barPoint => new WaterfallFlexStackletMapElement(barPoint, isEmpty, IsCrossing(barPoint, originClipper, origin), ChartDirection.Horizontal, originClipper, axisBreakVisuals));
    }

    /// <summary>
    /// Arranges the connectors of every WaterfallFlexCategory in category order, using bounds taken
    /// from the value points already built.
    /// </summary>
    private static IPlotArrangeMap ArrangeConnectors(IPlotArrangeMap arrangeMap, PlotVectorArrangePackage vectorPackage, WaterfallData waterfallData, WaterfallValuePointContainer valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
        {
            return arrangeMap;
        }

        var connectors = vector.Categories
                               .OfType<WaterfallFlexCategory>()
                               .SelectMany(x => x.Connectors)
                               .ToImmutableArray();

        // Built once from the value points and shared by all connectors, so connectors can only be
        // arranged after the stacks exist.
        WaterfallCategoryBoundsLocator boundsLocator = WaterfallCategoryBoundsLocator.CreateFrom(valuePoints);

        foreach (WaterfallConnectorResult runConnector in connectors)
        {
            // Each call returns a new map, which is passed to the next connector.
            arrangeMap = WaterfallConnectorHorizontalComponent.Arrange(runConnector, waterfallData, boundsLocator, vectorPackage, arrangeMap);
        }

        return arrangeMap;
    }

    /// <summary>
    ///     Calculates all data points for a stacked flex waterfall chart.
    /// </summary>
    /// <param name="vector">The <see cref="PlotVectorHorizontal" /> instance.</param>
    /// <param name="space">The <see cref="HorizontalCategoricalPlotSpace" /> instance.</param>
    /// <param name="info">The <see cref="IMatrixInfoProvider" /> instance.</param>
    /// <param name="oldArrangeMap">An existing <see cref="IPlotArrangeMap" />.</param>
    /// <returns>
    ///     The calculated <see cref="WaterfallValueStackCollection{T}">valueStackCollection</see>, <see cref="ClippingTracker" />, and <see cref="IPlotArrangeMap">arrangeMap.</see>
    /// </returns>
    private static (WaterfallValueStackCollection<ValueYCoordinate> ResultingValueStackCollection, ClippingTracker ClippingTracker, IPlotArrangeMap ResultingArrangeMap) CalculateAllDataPoints(
        PlotVectorHorizontal vector,
        HorizontalCategoricalPlotSpace space,
        IMatrixInfoProvider info,
        IPlotArrangeMap oldArrangeMap)
    {
        // One tracker and one arrange map are passed through every category, so clippings and
        // total labels add up across the whole vector.
        ClippingTracker clippingTracker = new();
        WaterfallValueStackCollectionBuilder<ValueYCoordinate> valueStackCollectionBuilder = new();
        IPlotArrangeMap resultingArrangeMap = oldArrangeMap;

        // Cast throws InvalidCastException during enumeration if any category is not a
        // WaterfallFlexCategory; the sequence is enumerated once for guides and once for stacks.
        IEnumerable<WaterfallFlexCategory> categoryList = vector.Categories.Cast<WaterfallFlexCategory>();
        // Guides for all categories are computed first and then looked up by category key inside
        // CalculatePointsForRunStack.
        var cellGuides = CalculateCategoryCellGuides(categoryList, info);

        foreach (WaterfallFlexCategory category in categoryList)
        {
            (WaterfallValueStack<ValueYCoordinate> stack, ClippingTracker updatedClipping, IPlotArrangeMap updatedMap) =
                CalculatePointsForRunStack(category, space, cellGuides, clippingTracker, resultingArrangeMap);

            clippingTracker = updatedClipping;
            valueStackCollectionBuilder.Push(stack);
            resultingArrangeMap = updatedMap;
        }

        return (valueStackCollectionBuilder.ToImmutable(), clippingTracker, resultingArrangeMap);
    }

    /// <summary>
    ///     Calculates <see cref="HorizontalCellGuides" /> for multiple <see cref="WaterfallFlexCategory" />.
    /// </summary>
    /// <param name="categories">The list of <see cref="WaterfallFlexCategory" />.</param>
    /// <param name="info">The <see cref="IMatrixInfoProvider" /> instance.</param>
    /// <returns>The dictionary of <see cref="StructureDimensionKey" /> to <see cref="HorizontalCellGuides" />.</returns>
    private static ImmutableDictionary<StructureDimensionKey, HorizontalCellGuides> CalculateCategoryCellGuides(IEnumerable<WaterfallFlexCategory> categories, IMatrixInfoProvider info)
    {
        // Each category key must map to one guide; ToImmutableDictionary throws ArgumentException
        // for a repeated key with a different value.
        return categories.Select(x =>
                        {
                            HorizontalCellGuides cellGuides = CalculateCellGuidesForCategory(x, info);

                            return new KeyValuePair<StructureDimensionKey, HorizontalCellGuides>(x.CategoryKey, cellGuides);
                        })
                         .ToImmutableDictionary();
    }

    /// <summary>
    ///     Calculates <see cref="HorizontalCellGuides" /> for a single <see cref="WaterfallFlexCategory" />.
    /// </summary>
    /// <param name="category">The <see cref="WaterfallFlexCategory" /> instance.</param>
    /// <param name="info">The <see cref="IMatrixInfoProvider" />.</param>
    /// <returns>The calculated <see cref="HorizontalCellGuides" />.</returns>
    private static HorizontalCellGuides CalculateCellGuidesForCategory(WaterfallFlexCategory category, IMatrixInfoProvider info)
    {
        int index = category.Index;
        int span = category.ChartDirectionSpan;

        double left = info.GetColumnLeft(index);
        // A category may span several columns. It starts at its first column's left edge and its
        // width is the sum of the spanned column widths; index 2 with span 3 sums columns 2, 3 and
        // 4.
        double width = Enumerable.Range(index, span).Sum(x => info.GetColumnWidth(x));
        double right = left + width;

        return new HorizontalCellGuides(left, right, category.Margin);
    }

    /// <summary>
    ///     Calculates where a new data point should be placed on the value axis.
    /// </summary>
    /// <param name="dataValue">The data value.</param>
    /// <param name="space">The <see cref="HorizontalCategoricalPlotSpace" /> instance.</param>
    /// <param name="stack">The <see cref="WaterfallValueStackBuilder{T}" /> instance.</param>
    /// <param name="clippingTracker">The <see cref="ClippingTracker" /> instance.</param>
    /// <returns>
    ///     A tuple containing:
    ///     <list type="bullet">
    ///         <item>
    ///             <description>Whether this point is valid;</description>
    ///         </item>
    ///         <item>
    ///             <description>The minimum position;</description>
    ///         </item>
    ///         <item>
    ///             <description>The size;</description>
    ///         </item>
    ///     </list>
    /// </returns>
    private static (bool Valid, double minPosition, double size) CalculateDataPointLocation(
        double dataValue,
        HorizontalCategoricalPlotSpace space,
        WaterfallValueStackBuilder<ValueYCoordinate> stack,
        ClippingTracker clippingTracker)
    {
        // Positive values stack from the positive mark and negative values from the negative mark,
        // so the two directions grow independently; a value of zero is treated as positive.
        double refValue = dataValue >= 0 ? stack.PositiveMark.DataValue : stack.NegativeMark.DataValue;

        ClippingLocation clippedStart;
        double minPosition;

        // Calculate point range
        ClippingLocation clippedEnd;
        double endPosition;

        (minPosition, clippedStart) = space.ValueClippedPosition(refValue);
        double startPosition = minPosition;

        // Each clipped end is reported to the shared tracker, which Arrange later hands to
        // ArrangeAxisClipping.
        if (clippedStart != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(clippedStart);
        }

        (endPosition, clippedEnd) = space.ValueClippedPosition(refValue + dataValue);

        if (clippedEnd != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(clippedEnd);
        }

        // The start and end positions may come in either order on screen, so the range is
        // normalised; a start at 120 and an end at 80 give minPosition 80 and size 40.
        minPosition = Math.Min(startPosition, endPosition);
        double size = Math.Max(startPosition, endPosition) - minPosition;

        // && binds tighter than ||, so the point is valid unless both ends are clipped at the same
        // location; one clipped end, or ends clipped on opposite sides, still counts as valid.
        return (clippedStart == ClippingLocation.None && clippedEnd == ClippingLocation.None || clippedStart != clippedEnd, minPosition, size);
    }

    /// <summary>
    /// Legacy break: when every flex category dips above zero by enough, the axis is broken from 0
    /// up to the smallest dip.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, double resolution, AxisBreakKey key)
    {
        const int threshold = 25;
        // A deferred query, so CalculateDipValue runs again for each of Any, All and Min.
        var deviations = vector.Categories.OfType<WaterfallFlexCategory>().Select(c => c.CalculateDipValue());

        // A break is considered only when at least one flex category exists and every dip is above
        // zero.
        if (deviations.Any() && deviations.All(x => x.GreaterThan(0)))
        {
            double minimumDeviation = deviations.Min();

            // The smallest dip is scaled by resolution and compared with 25; with a dip of 40 and
            // resolution 1, 40 exceeds 25, so a break from 0 to 40 is returned with 25 as its last
            // argument.
            if (minimumDeviation * resolution > threshold)
            {
                return new AxisBreak(key, 0, minimumDeviation, threshold);
            }
        }

        return null;
    }

    /// <summary>
    ///     Calculates the points for a single <see cref="WaterfallValueStack{T}" />.
    /// </summary>
    /// <param name="category">The <see cref="WaterfallFlexCategory" /> instance.</param>
    /// <param name="space">The <see cref="HorizontalCategoricalPlotSpace" /> instance.</param>
    /// <param name="cellGuides">The available <see cref="HorizontalCellGuides" />.</param>
    /// <param name="clippingTracker">The <see cref="ClippingTracker" />.</param>
    /// <param name="arrangeMap">The <see cref="IPlotArrangeMap" />.</param>
    /// <returns>The calculated <see cref="WaterfallValueStack{T}" /> and <see cref="ClippingTracker" />.</returns>
    private static (WaterfallValueStack<ValueYCoordinate> ValueStack, ClippingTracker ClippingTracker, IPlotArrangeMap ResultingArrangeMap)
        CalculatePointsForRunStack(WaterfallFlexCategory category, HorizontalCategoricalPlotSpace space, ImmutableDictionary<StructureDimensionKey, HorizontalCellGuides> cellGuides, ClippingTracker clippingTracker, IPlotArrangeMap arrangeMap)
    {
        double baseValue = category.BaseValue;
        var clippedPosition = space.ValueClippedPosition(baseValue);
        ValueYCoordinate baseMark = new ValueYCoordinate(baseValue, (double)clippedPosition);
        // The builder starts from the category's base value and its clipped position, and every
        // stacklet is placed relative to the marks the builder then reports.
        WaterfallValueStackBuilder<ValueYCoordinate> stack = new(category.CategoryKey, category.Index, baseMark);

        // Return empty stack if guides are invalid
        if (!cellGuides.TryGetValue(category.CategoryKey, out var guides) || !guides.IsValid)
        {
            // Missing or invalid guides give a stack holding only its base mark, with no stacklets
            // and no total labels.
            return (stack.ToImmutable(), clippingTracker, arrangeMap);
        }

        foreach (WaterfallStackletResult stacklet in category.Stacklets)
        {
            ChartDataPoint dataPoint = stacklet.DataPoint;

            // Stacklets without a value, or whose style is not a bar style, are skipped and leave
            // the stack unchanged.
            if (!dataPoint.DataPoint.HasValue || dataPoint.Style is not BarPlotElementStyle style)
            {
                continue;
            }

            // Calculate value
            double value = dataPoint.DataPoint.Value;

            // Calculate position
            var (valid, minPosition, size) = CalculateDataPointLocation(value, space, stack, clippingTracker);

            // Calculate width
            double width = GetWidth(style.Size, guides);

            // Calculate rectangle
            double x = guides.LeftSafe + (guides.RightSafe - guides.LeftSafe - width) / 2;
            // Bars are centred in the safe region; a safe width of 80 and a bar width of 40 put x
            // at LeftSafe + 20. The coordinate ref then records the new cumulative value at the
            // bar's far edge: minPosition + size for negative values and minPosition for the
            // others.
            Rectangle bounds = new(x, minPosition, width, size);

            // Create coordinate refs
            ValueYCoordinate coordinateRef = value < 0
                                                 ? new ValueYCoordinate(stack.NegativeMark.DataValue + value, minPosition + size)
                                                 : new ValueYCoordinate(stack.PositiveMark.DataValue + value, minPosition);

            // Create stacklet info
            StackletInfo<ValueYCoordinate> stackletInfo = new(stacklet, coordinateRef, bounds, valid);

            // Update stack
            stack.Push(stackletInfo);
        }

        // Create total labels
        if (category.NegativeTotalChartLabel != null)
        {
            // The negative total is pushed down from the negative mark and the positive total up
            // from the positive mark; both marks are read after every stacklet has been pushed.
            LabelMapElement? label = CreateWaterfallTotalLabel(category.NegativeTotalChartLabel, stack.NegativeMark, Vector.Down, space, guides, c_totalLabelMargin);

            // A null label means the mark was clipped, so nothing is added.
            if (label != null)
            {
                arrangeMap = arrangeMap.Add(label);
            }
        }

        if (category.PositiveTotalChartLabel != null)
        {
            LabelMapElement? label = CreateWaterfallTotalLabel(category.PositiveTotalChartLabel, stack.PositiveMark, Vector.Up, space, guides, c_totalLabelMargin);

            if (label != null)
            {
                arrangeMap = arrangeMap.Add(label);
            }
        }

        return (stack.ToImmutable(), clippingTracker, arrangeMap);
    }

    /// <summary>
    /// Each stack adds its points to the container in category order, and the container returned by
    /// each call is passed to the next.
    /// </summary>
    private static WaterfallValuePointContainer CreateValuePoints(WaterfallValueStackCollection<ValueYCoordinate> valueStackCollection)
    {
        WaterfallValuePointContainer valuePoints = new(ValuePointOrderingMode.Category);

        foreach (WaterfallValueStack<ValueYCoordinate> stack in valueStackCollection.Stacks)
        {
            valuePoints = stack.CalculatePointsForRunStack(valuePoints);
        }

        return valuePoints;
    }

    /// <summary>
    ///     Creates the map element for the label describing a net run total.
    /// </summary>
    /// <param name="label">The <see cref="ChartLabel" /> containing labels and style.</param>
    /// <param name="totalMark">The <see cref="ValueYCoordinate" /> instance.</param>
    /// <param name="labelPushDirection">The push direction for the label, relative to the total mark.</param>
    /// <param name="space">The <see cref="HorizontalCategoricalPlotSpace" /> instance.</param>
    /// <param name="cellGuides">The <see cref="HorizontalCellGuides" /> instance.</param>
    /// <param name="labelMargin">The label margin.</param>
    /// <returns>The calculated <see cref="LabelMapElement" />.</returns>
    private static LabelMapElement? CreateWaterfallTotalLabel(ChartLabel label, ValueYCoordinate totalMark, Vector labelPushDirection, HorizontalCategoricalPlotSpace space, HorizontalCellGuides cellGuides, double labelMargin = 2)
    {
        // A total whose mark falls outside the visible value range gets no label.
        var clippedPosition = space.VerticalClippedPosition(totalMark.DataValue);

        if (clippedPosition.ClippingLocation != ClippingLocation.None)
        {
            return null;
        }

        Size size = label.Size;
        // The label is centred on the full cell width, not the safe width used for bars.
        double x = cellGuides.Left + cellGuides.Width / 2;
        double y = clippedPosition.Position;
        // The label centre is moved by the margin plus half the label height along the push
        // direction; a margin of 2 and a height of 12 move it 8 units.
        double translation = labelMargin + size.Height / 2;
        y += (labelPushDirection * translation).Y;

        Point point = new(x, y);

        // Manual relative placement keeps the offset bounds but anchors the label back to the
        // stack mark; the flag is true when the offset points along the push direction.
        if (label.LabelPlacement is LabelPlacementManualRelative labelPlacement)
        {
            Point stackAnchor = new Point(x, clippedPosition.Position);
            Rectangle labelBounds = new Rectangle(point + labelPlacement.Offset, size);
            LabelAnchoring labelAnchoring = LabelAnchoring.Create(stackAnchor, labelBounds, Vector.Dot(labelPlacement.Offset, labelPushDirection) > 0);

            return LabelMapElement.Create(label, labelBounds).WithAnchoring(labelAnchoring);
        }

        return LabelMapElement.Create(label, point);
    }

    /// <summary>
    /// Only Absolute is capped at the safe width. Relative treats Length as a percentage, so 50 on
    /// a safe width of 80 gives 40 and values above 100 are not capped. FitToContent ignores the
    /// cell, and any other state throws.
    /// </summary>
    private static double GetWidth(ModableLength size, HorizontalCellGuides horizontalGuides)
    {
        return size.State switch
               {
                   ModableLengthState.Automatic => c_automaticRelative * horizontalGuides.WidthSafe,
                   ModableLengthState.FitToContent => c_defaultWidth,
                   ModableLengthState.Absolute => Math.Min(size.Length, horizontalGuides.WidthSafe),
                   ModableLengthState.Relative => size.Length / 100.0 * horizontalGuides.WidthSafe,
                   ModableLengthState.FitToSize => horizontalGuides.WidthSafe,
                   _ => throw new InvalidOperationException("State must be set")
               };
    }

    /// <summary>
    /// A bar crosses the origin only when it reaches past both sides of the origin line, allowing
    /// for the line's thickness; with origin 100 and thickness 2, Top must be below 99 and Bottom
    /// above 101.
    /// </summary>
    private static bool IsCrossing(BarPoint barPoint, HorizontalOriginClipper originClipper, double origin)
    {
        return barPoint.Bounds.Top < origin - originClipper.OriginThickness / 2
                   && barPoint.Bounds.Bottom > origin + originClipper.OriginThickness / 2;
    }

    /// <inheritdoc />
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

        // Calculate plot guides
        Rectangle rect = space.Bounds;
        // Guides come from the plot bounds' bottom and top and the origin's y position; the origin
        // clipper uses them to draw the origin line and its breaks.
        PlotGuides plotGuides = new(rect.Bottom, space.Origo.Y, rect.Top, PlotCutAway.FromSpace(space));
        HorizontalOriginClipper originClipper = HorizontalOriginClipper.Create(plotGuides, vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);

        // Nothing is arranged unless the first category is a flex category with waterfall data;
        // connectors and the source element use that data later.
        if (vector.Categories.FirstOrDefault() is not WaterfallFlexCategory { WaterfallData: { } waterfallData })
        {
            return vectorPackage;
        }

        // Calculate map elements
        (WaterfallValueStackCollection<ValueYCoordinate> valueStackCollection, ClippingTracker clippingTracker, var arrangeMap) =
            CalculateAllDataPoints(vector, space, plotPackage.Info, vectorPackage.ArrangeMap);

        var valuePoints = CreateValuePoints(valueStackCollection);
        // Value points are merged in before labels, auxiliaries and connectors, all of which read
        // them.
        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

        var axisBreaks = vector.GetAxisBreakVisuals();
        // A deferred query, enumerated by both AddRange and ArrangeAxisBreaks.
        IEnumerable<WaterfallFlexStackletMapElement> stackletMapElements =
            valuePoints.Categories.SelectMany(category => ArrangeCategory(category, originClipper, axisBreaks, space.Origo.Y));

        arrangeMap = arrangeMap.AddRange(stackletMapElements);

        IPlotArrangeMap axisBreakMap = AxisBreakModule.ArrangeAxisBreaks(stackletMapElements, space, space.ValueAxis, ChartDirection.Horizontal, vector.GetVisuals());

        arrangeMap = arrangeMap.AddRange(axisBreakMap);
        // Clipping indicators come from the tracker filled during CalculateAllDataPoints.
        arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, rect);

        // Create series labels
        IPlotArrangeMap seriesLabelMap = SeriesLabelModule.CreateHorizontalSeriesLabels(valuePoints, space.Origo.Y, axisBreaks);
        arrangeMap = arrangeMap.Merge(seriesLabelMap);

        // Create the full serie labels
        arrangeMap = FullSeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, space);

        // Runs after both label passes, so the map it receives already holds the series and
        // full-series labels.
        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

        // Calculate auxiliaries
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

        // Calculate connectors
        arrangeMap = ArrangeConnectors(arrangeMap, vectorPackage, waterfallData, valuePoints);

        // Calculate source element
        var originPosition = space.ValueClippedPosition(0);
        // The source element holds a connector interaction point calculator built from the
        // waterfall data, the stacks and the clipped position of value 0.
        WaterfallSourceMapElement source = new(new WaterfallSourceArtifact(new WaterfallHorizontalConnectorInteractionPointCalculator(waterfallData, valueStackCollection, originPosition)));
        // Auxiliary shapes are arranged from the map that already contains the source element.
        IPlotArrangeMap arrangeMapWithSource = arrangeMap.Add(source);

        // Arrange auxiliary shapes from arrangeMap
        IPlotArrangeMap arrangeMapWithShapes = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMapWithSource, vectorPackage);

        // Return updated package
        return vectorPackage with { ArrangeMap = arrangeMapWithShapes };
    }

    /// <inheritdoc />
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        double axisMinPosition = axis.CalculateUnclippedPosition(axis.MinValue);
        double axisMaxPosition = axis.CalculateUnclippedPosition(axis.MaxValue);

        double topMostPosition = axisMinPosition;
        // Tracking starts at the axis end positions, so only content beyond them adds spacing.
        double bottomMostPosition = axisMaxPosition;

        foreach (WaterfallFlexCategory category in vector.Categories.Cast<WaterfallFlexCategory>())
        {
            (double min, double max) = PlotComponentResources.CalculateWaterfallMinMax(category);

            double yPos, yPosWLabels;
            ClippingLocation clipping;

            (yPos, clipping) = axis.CalculateClippedPosition(min);

            // Only an unclipped minimum counts; the negative total label height is subtracted from
            // its position and the smallest result is kept.
            if (clipping == ClippingLocation.None)
            {
                double labelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel, c_totalLabelMargin);
                yPosWLabels = yPos - labelHeight;
                topMostPosition = Math.Min(topMostPosition, yPosWLabels);
            }

            (yPos, clipping) = axis.CalculateClippedPosition(max);

            // Only an unclipped maximum counts; the positive total label height is added and the
            // largest result is kept.
            if (clipping == ClippingLocation.None)
            {
                double labelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel, c_totalLabelMargin);
                yPosWLabels = yPos + labelHeight;
                bottomMostPosition = Math.Max(bottomMostPosition, yPosWLabels);
            }
        }

        // Supported auxiliaries can only move bottomMostPosition further, using the Top of their
        // spacing; other auxiliary types are ignored here.
        foreach (IPlotAuxiliary aux in vector.Auxiliaries)
        {
            switch (aux)
            {
                case StackedValueJumpAuxiliary aux2:
                    SpacingData svj = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(aux2, vector, axis);
                    bottomMostPosition = Math.Max(bottomMostPosition, svj.Top);
                    break;
                case StackedCagrAuxiliary aux2:
                    SpacingData cagr = StackedCagrHorizontalComponent.Instance.CalculateSpacing(aux2, vector, axis);
                    bottomMostPosition = Math.Max(bottomMostPosition, cagr.Top);
                    break;
                case ValueLineAuxiliary aux2:
                    SpacingData valueLineAux = ValueLineHorizontalComponent.Instance.CalculateSpacing(aux2, vector, axis);
                    bottomMostPosition = Math.Max(bottomMostPosition, valueLineAux.Top);
                    break;
            }
        }

        // The results are overhangs clamped to zero; an axis minimum at 300 and a topMostPosition
        // of 280 give 20, while content inside the axis gives 0.
        axisMinPosition = Math.Max(0, axisMinPosition - topMostPosition);

        axisMaxPosition = Math.Max(0, bottomMostPosition - axisMaxPosition);

        return new AuxiliarySpacing(axisMinPosition, axisMaxPosition);
    }

    /// <inheritdoc />
    public AxisBreak? CalculateAxisBreak(
        PlotVectorHorizontal vector,
        double resolution,
        IMatrixInfoProvider matrixInfoProvider,
        double dataMinValue,
        double dataMaxValue)
    {
        // First throws InvalidOperationException when the vector has no axis breaks, and only the
        // first break is used.
        ModableAxisBreak modableAxisBreak = vector.AxisBreaks.First();

        // Legacy and Manual produce a break; any other state returns null.
        switch (modableAxisBreak.State)
        {
            case AxisBreakMode.Legacy:
            {
                return CalculateLegacyAxisBreak(vector, resolution, modableAxisBreak.AxisBreakKey);
            }
            case AxisBreakMode.Manual:
            {
                // The minimum break size comes from the matrix layout and the categories, and the
                // resolver uses it together with the data range.
                double minSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, modableAxisBreak, ChartDirection.Horizontal);

                return DefaultAxisBreakResolver.Resolve(
                    vector.Categories.OfType<WaterfallFlexCategory>().ToImmutableArray(),
                    modableAxisBreak,
                    resolution,
                    minSize,
                    dataMinValue,
                    dataMaxValue);
            }
        }

        return null;
    }

    /// <inheritdoc />
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        // The range comes from the first category's waterfall data alone; a missing or non-flex
        // first category gives (0, 0).
        if (vector.Categories.FirstOrDefault() is not WaterfallFlexCategory vectorCategory)
        {
            return (0, 0);
        }

        return vectorCategory.WaterfallData.CalculateMinMax();
    }
}
