/*
 * Lays out a clustered bar chart in which each bar runs along the horizontal value axis from the
 * origin X position to its value, and the bars of one category are stacked top to bottom inside
 * that category's cell. Arrange is the entry point. It computes a BarPoint rectangle per data
 * point, turns those into clipped bar elements, merges axis-break visuals and clipping markers,
 * and then adds labels, auxiliaries and auxiliary shapes to the arrange map. A ClippingTracker is
 * threaded through the point calculation so that every overflow past the value axis is recorded
 * before ArrangeAxisClipping runs. The other public members supply layout inputs: extra room for
 * outside labels, the axis break, and the clustered min/max.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.PlotRendering.Components
{
    /// <summary>
    /// Stateless component used through the shared Instance; the private constructor prevents other
    /// instances, and all per-call data travels in the method arguments.
    /// </summary>
    public sealed class BarClusteredVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
    {
        /// <summary>
        /// Tolerance used when comparing bar ends or data extremes with the axis limits, so that
        /// floating-point rounding right at a bound does not count as overflow.
        /// </summary>
        const Double c_clippingThreshold = 0.000001;
        public static readonly BarClusteredVerticalPlotComponent Instance = new BarClusteredVerticalPlotComponent();
        BarClusteredVerticalPlotComponent()
        { }
        /// <summary>
        /// Non-categorical vectors are returned unchanged. Each group from
        /// OrderAndClusterAuxiliaries is passed to the component for its type, and each result
        /// feeds the next call. A group of several auxiliaries is handled only when its first
        /// member is a ClusteredValueJumpAuxiliary. Unmatched types leave the map as it was.
        /// </summary>
        static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerClustered<BarPoint> valuePoints)
        {
            if (vectorPackage.PlotVector is not ICategoricalPlotVector categoricalVector) return arrangeMap;
            foreach (var group in AuxiliaryModule.OrderAndClusterAuxiliaries(categoricalVector))
            {
                var firstAuxiliary = group.FirstOrDefault();
                // Skip(1).Any() checks for at least two members without counting the whole group.
                if (group.Skip(1).Any())
                    arrangeMap = firstAuxiliary switch
                    {
                        ClusteredValueJumpAuxiliary => ClusteredValueJumpVerticalComponent.Instance.ArrangeCluster(group, plotPackage, vectorPackage, valuePoints, arrangeMap),
                        _ => arrangeMap,
                    };
                else
                    arrangeMap = firstAuxiliary switch
                    {
                        ClusteredCagrAuxiliary aux => ClusteredCagrVerticalComponent.Instance.Arrange(aux, vectorPackage, valuePoints, arrangeMap),
                        ClusteredValueJumpAuxiliary aux => ClusteredValueJumpVerticalComponent.Instance.Arrange(aux, vectorPackage, valuePoints, arrangeMap),
                        LevelDifferenceAuxiliary aux => LevelDifferenceVerticalComponent.FromBarPoint(valuePoints).Arrange(aux, plotPackage, vectorPackage, arrangeMap),
                        ValueLineAuxiliary aux => ValueLineVerticalComponent.Instance.Arrange(aux, plotPackage, vectorPackage, arrangeMap),
                        _ => arrangeMap,
                    };
            }
            return arrangeMap;
        }
        /// <summary>
        /// Creates one bar map element per BarPoint, walking series first and their values second.
        /// Each element gets the same origin clipper and axis-break visuals.
        /// </summary>
        static ImmutableList<ClusteredBarSeriesMapElement> ArrangeBarMapElements(ValuePointContainerClustered<BarPoint> valuePoints, VerticalOriginClipper originClipper, ImmutableArray<AxisBreakVisual> axisBreakVisuals)
        {
            var barPoints = ImmutableList<ClusteredBarSeriesMapElement>.Empty;
            foreach (var series in valuePoints.Series)
                foreach (var barPoint in series.Values)
                    barPoints = barPoints.Add(new ClusteredBarSeriesMapElement(barPoint, axisBreakVisuals, ChartDirection.Vertical, originClipper));
            return barPoints;
        }
        /// <summary>
        /// Works in two passes. The first keeps only categories that have a cell on the category
        /// axis and records that cell's start, end and margin. The second computes bars only for
        /// guides that report IsValid. Dictionary.Add throws if the same Category appears twice.
        /// </summary>
        static (ValuePointContainerClustered<BarPoint>, ClippingTracker) CalculateAllDataPoints(VerticalCategoricalPlotSpace space, PlotVectorVertical vector, IMatrixInfoProvider info, ModableLength gap)
        {
            var output = new ValuePointContainerClustered<BarPoint>();
            var cellGuides = new Dictionary<Category, VerticalCellGuides>();
            var clippingTracker = new ClippingTracker();

            foreach (var category in vector.Categories)
            {
                var categoryAxisCell = space.CategoryAxis.GetCell(category.Index);
                if (categoryAxisCell is not null)
                {
                    var start = categoryAxisCell.Start;
                    var end = categoryAxisCell.End;
                    var guide = new VerticalCellGuides(start, end, category.Margin);
                    cellGuides.Add(category, guide);
                }
            }

            // The gap fraction is resolved once and shared by every category.
            var gapPercentage = GetGap(gap);
            foreach (var category in cellGuides)
            {
                var cellGuide = category.Value;
                if (!cellGuide.IsValid) continue;

                (output, clippingTracker) = CalculatePointsForCategory(space, category.Key, output, cellGuide, gapPercentage, clippingTracker);
            }

            return (output, clippingTracker);
        }
        /// <summary>
        /// Fits count bars and count-1 gaps, each gap being gapPercentage of a bar, into the
        /// available width. For example, 100 with 4 bars and a 0.1 gap gives 100 / (4 + 0.3) ≈
        /// 23.26. With a single bar the gap term is zero, so the bar takes the full width.
        /// </summary>
        static double CalculateAutomaticWidth(double availableWidth, Int32 count, Double gapPercentage)
        {
            return availableWidth / (count + (gapPercentage * (count - 1)));
        }
        /// <summary>
        /// The bar spans from the origin X to the value's position, whichever side is smaller
        /// giving left. A null value is treated as 0, which gives a zero-width bar and a false
        /// flag. The caller uses the returned flag to decide whether the bar keeps its label. Any
        /// clipping reported by ValueClippedPosition is registered on the shared tracker.
        /// </summary>
        static (Boolean IncrementTopValue, double Left, double Width) CalculateDataPointLocation(ChartDataPoint dp, VerticalCategoricalPlotSpace space, ClippingTracker clippingTracker)
        {
            var value = dp.DataPoint ?? 0;
            var zero = space.Origo.X;

            var endPosition = space.ValueClippedPosition(value);
            if (endPosition.ClippingLocation is not ClippingLocation.None)
                clippingTracker.RegisterClipping(endPosition.ClippingLocation);

            var label = dp.Label?.LabelPlacement;
            var left = Math.Min(zero, endPosition);
            var width = Math.Max(zero, endPosition) - left;

            var valueAxisLeft  = space.Bounds.Left;
            var valueAxisRight = space.Bounds.Right;
            var incrementTopValue = dp.DataPoint is not null;

            // Right overflow. Example: origin 50, end 130, right bound 120. The bar starts as left
            // 50, width 80, and is cut to width 70. A non-negative value with an outside label
            // loses its label, because that label would sit beyond the cut end.
            if (left + width > valueAxisRight + c_clippingThreshold)
            {
                incrementTopValue = label is LabelPlacementOutside { } && value >= 0 ? false : left < valueAxisRight;
                width = Math.Max(valueAxisRight - left, 0);
                left = Math.Min(valueAxisRight, left);
            }
            if (left < valueAxisLeft - c_clippingThreshold)
            {
                // Left overflow, mirrored. A negative value with an outside label loses its label;
                // otherwise the label stays only if some of the bar remains right of the left
                // bound.
                incrementTopValue = label is LabelPlacementOutside { } && value < 0 ? false : left + width > valueAxisLeft;
                // Width is measured from the bar's right end as it stands after any right-edge
                // cut, so a bar clipped on both sides fits exactly between the two bounds.
                width = Math.Max((left + width) - valueAxisLeft, 0);
                left = valueAxisLeft;
            }

            return (incrementTopValue, left, width);
        }
        /// <summary>
        /// Takes the smallest non-null value across all categories. When there are no values,
        /// DefaultIfEmpty makes the minimum 0, so no break is returned. A break from 0 to that
        /// minimum is produced only when it is greater than 0.
        /// </summary>
        static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector, AxisBreakKey key)
        {
           var minValue = vector.Categories.SelectMany(c => c.DataPoints).Where(x => x.DataPoint.HasValue).Select(x => x.DataPoint!.Value).DefaultIfEmpty().Min();
           if (minValue.GreaterThan(0)) return new AxisBreak(key, 0, minValue, 25);
           else return null;
        }
        static (ValuePointContainerClustered<BarPoint>, ClippingTracker) CalculatePointsForCategory
        (
            VerticalCategoricalPlotSpace   space,
            Category                       category,
            ValuePointContainerClustered<BarPoint> container,
            VerticalCellGuides             cellGuides,
            Double                         gapPercentage,
            ClippingTracker                clippingTracker
        )
        {
            // getting other information regarding the cell
            var userStyle  = category.DataPoints.Select(x => x.Style).OfType<BarPlotElementStyle>().FirstOrDefault();
            // A category with no bar-styled point produces no bars. Otherwise the first bar style
            // found sets the size rule for every bar in the category.
            if (userStyle is null) return (container, clippingTracker);
            var userSize   = userStyle.Size;
            var pointCount = category.DataPoints.Length;

            // calculating dimensions of every bar
            var barHeight = GetBarHeight(userSize, cellGuides.HeightSafe, pointCount, gapPercentage);
            // Top starts at the vertical middle of the cell.
            var halfWidth = cellGuides.HeightSafe / 2.0;
            var top       = cellGuides.TopSafe + halfWidth;

            // moving the top location so the first bar is centered
            top -= barHeight * (pointCount + gapPercentage * (pointCount - 1)) / 2.0;
            var gap = barHeight * gapPercentage;
            void updateTop() => top += barHeight + gap;

            // getting the category key
            var structureKey = category.DataPoints.FirstOrDefault()?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;

            // building the rectangles
            foreach (var dp in category.DataPoints)
            {
                var style = dp.Style as BarPlotElementStyle;
                // Points without a bar style are skipped before updateTop runs, so they take no
                // vertical slot.
                if (style is null) continue;

                var (asDataPoint, left, width) = CalculateDataPointLocation(dp, space, clippingTracker);
                var dim                        = new Rectangle(left, top, width, barHeight);
                var seriesKey                  = dp.TryGetSeriesKey();
                // The label is dropped when CalculateDataPointLocation found the bar clipped in a
                // way that hides it.
                var label                      = asDataPoint ? dp.Label : null;
                var value                      = dp.DataPoint ?? 0;
                var point                      = new BarPoint(dim, style, label, dp.CategoryIndex, dp.SeriesIndex, structureKey, seriesKey, value, dp.SeriesSyntaxNodePath);
                container.Add(point);
                updateTop();
            }

            // Also registers clipping when the value 0 itself lies outside the value axis, i.e.
            // the origin is off the visible range.
            var valueAxisClippingResult = space.ValueAxis.CalculateClippingLocation(0);
            if (valueAxisClippingResult is not ClippingLocation.None)
                clippingTracker.RegisterClipping(valueAxisClippingResult);

            return (container, clippingTracker);
        }
        /// <summary>
        /// Returns null for unlabeled bars. The anchor point a and direction dir come from the
        /// bar's clustered-series anchoring, and the placement type then chooses how the label is
        /// positioned.
        /// </summary>
        static LabelMapElement? CreateLabel(BarPoint dataPoint, ImmutableArray<AxisBreakVisual> axisBreak)
        {
            if (dataPoint.Label is null) return null;

            var bounds   = dataPoint.Bounds;
            var value    = dataPoint.Value;
            var (a, dir) = dataPoint.GetClusteredSeriesLabelAnchoring(ChartDirection.Vertical);
            switch (dataPoint.Label.LabelPlacement)
            {
                case LabelPlacementManual manual:
                {
                    var labelSize       = dataPoint.Label.Element.Measure(Size.Infinite).DesiredSize;
                    var labelBounds     = ManualPlacementModule.GetBoundsLabelPlacementManual(bounds, labelSize, manual);
                    var labelMapElement = LabelMapElement.Create(dataPoint.Label, labelBounds);
                    // The vector runs from the middle of the bar's right edge to the label centre.
                    // A positive dot product with dir tells the anchoring that the label lies in
                    // the anchoring direction.
                    var labelVector     = labelMapElement.Bounds.Center - new Point(bounds.Right, bounds.Point.Y + (bounds.Height / 2d));
                    var anchoring       = LabelAnchoring.Create(a, labelMapElement.Bounds, Vector.Dot(dir, labelVector) > 0);
                    return labelMapElement.WithAnchoring(anchoring);
                }
                case LabelPlacementManualRelative manual:
                {
                    var point           = a + manual.Offset;
                    var labelMapElement = LabelMapElement.Create(dataPoint.Label, point);
                    // The offset is applied directly to the anchor point, and its own direction
                    // decides the anchoring flag.
                    var anchoring       = LabelAnchoring.Create(a, labelMapElement.Bounds, Vector.Dot(dir, manual.Offset) > 0);
                    return labelMapElement.WithAnchoring(anchoring);
                }
                case LabelPlacementManualInner manual:
                {
                    // XAcross and YAcross are fractions of the bar's width and height from its
                    // top-left corner; 0.5 and 0.5 put the label at the bar's centre.
                    var x = bounds.Point.X + (bounds.Width * manual.XAcross);
                    var y = bounds.Point.Y + (bounds.Height * manual.YAcross);
                    return LabelMapElement.Create(dataPoint.Label, new Point(x, y));
                }
                case LabelPlacementOutside:
                {
                    var horizontalAnchorPoint = value >= 0 ? HorizontalAnchorPoint.Right : HorizontalAnchorPoint.Left;
                    // A zero-width rectangle at the anchor's X with the bar's height. Non-negative
                    // values anchor to its right and negative values to its left, keeping the
                    // label past the bar end on the value's side.
                    var bounds2               = new Rectangle(a.X, bounds.Top, 0, bounds.Height);
                    return dataPoint.Label.CreateLabelPoint(bounds2, horizontalAnchorPoint, VerticalAnchorPoint.Middle);
                }
                default:
                {
                    var normal = dataPoint.Label
                                          .CreateLabelPoint(dataPoint.Bounds, dataPoint.Label.LabelPlacement.ToHorizontalAnchorPoint(value), VerticalAnchorPoint.Middle);
                    // Placement derived from the label's own setting succeeds here and gets
                    // background styling that takes axis breaks into account. When it returns
                    // null, the label falls back to the same outside-style placement as above.
                    if (normal is not null)
                        return LabelRenderingResource.StyleLabelPointBackgroundFill(dataPoint, axisBreak, normal);

                    var horizontalAnchorPoint2 = value >= 0 ? HorizontalAnchorPoint.Right : HorizontalAnchorPoint.Left;
                    var bounds3                = new Rectangle(a.X, bounds.Top, 0, bounds.Height);
                    return dataPoint.Label.CreateLabelPoint(bounds3, horizontalAnchorPoint2, VerticalAnchorPoint.Middle);
                }
            }
        }
        /// <summary>
        /// Collects labels for every bar across all categories and drops bars that yielded none.
        /// </summary>
        static IPlotArrangeMap CreateLabels(IPlotArrangeMap arrangeMap, ValuePointContainerClustered<BarPoint> valuePoints, ImmutableArray<AxisBreakVisual> axisBreak)
        {
            var mapElements = valuePoints.Categories.SelectMany(x => x.Values).Select(x => CreateLabel(x, axisBreak)).ExceptNulls();
            return arrangeMap.AddRange(mapElements);
        }
        /// <summary>
        /// The three automatic states share the fit-to-cell formula. Absolute uses the length
        /// unchanged. Relative treats the length as a percentage of the automatic height, so 50
        /// with an automatic 23.26 gives 11.63. Any other state throws.
        /// </summary>
        static Double GetBarHeight(ModableLength userSize, Double availableWidth, Int32 count, Double gapPercentage)
        {
            return userSize.State switch
            {
                ModableLengthState.Automatic    => CalculateAutomaticWidth(availableWidth, count, gapPercentage),
                ModableLengthState.FitToSize    => CalculateAutomaticWidth(availableWidth, count, gapPercentage),
                ModableLengthState.FitToContent => CalculateAutomaticWidth(availableWidth, count, gapPercentage),
                ModableLengthState.Absolute     => userSize.Length,
                ModableLengthState.Relative     => userSize.Length * CalculateAutomaticWidth(availableWidth, count, gapPercentage) / 100.0,
                _ => throw new ArgumentException("ModableLengthState invalid", nameof(ModableLength.State)),
            };
        }
        /// <summary>
        /// Returns the gap as a fraction of bar height: 0.1 when automatic, and a relative length
        /// of 25 becomes 0.25. All other states throw.
        /// </summary>
        static Double GetGap(ModableLength gap) => gap.State switch
        {
            ModableLengthState.Automatic => 0.1,
            ModableLengthState.Relative  => gap.Length / 100,
            _                            => throw new ArgumentException("Illegal argument state", nameof(gap)),
        };
        /// <summary>
        /// Returns the package unchanged when the space or vector is not the vertical categorical
        /// kind, and throws when the vector has no clustered gap. The point map is merged first.
        /// Axis breaks are merged before the bars are added, and labels and auxiliaries come after
        /// the bars they refer to, reusing the same value points.
        /// </summary>
        public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
        {
            if (vectorPackage.Space is not VerticalCategoricalPlotSpace space) return vectorPackage;
            if (vectorPackage.PlotVector is not PlotVectorVertical vector) return vectorPackage;

            // The clipper gets the value axis's left bound, origin X and right bound, so bars can
            // be cut where they leave the plot or cross cut-away regions.
            var originClipper = VerticalOriginClipper.Create(new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space)), vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);
            if (vector.ClusteredGap is not { } gap) throw new InvalidOperationException("Plot vector is missing the clustered gap attribute.");
            var arrangeMap = vectorPackage.ArrangeMap;
            var (valuePoints, clippingTracker) = CalculateAllDataPoints(space, vector, plotPackage.Info, gap);
            arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

            // create bar shapes
            var axisBreakVisuals = vector.GetAxisBreakVisuals();
            var barPoints        = ArrangeBarMapElements(valuePoints, originClipper, axisBreakVisuals);
            var axisBreakMap     = AxisBreakModule.ArrangeAxisBreaks(barPoints, space, space.ValueAxis, ChartDirection.Vertical, vector.GetVisuals());
            arrangeMap           = arrangeMap.Merge(axisBreakMap);
            arrangeMap           = arrangeMap.AddRange(barPoints);
            arrangeMap           = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, space.Bounds);

            arrangeMap = CreateLabels(arrangeMap, valuePoints, axisBreakVisuals);
            arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);
            arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);
            return vectorPackage with { ArrangeMap = arrangeMap, };
        }
        /// <summary>
        /// Computes how far outside-placed labels reach past the axis range, returned as left and
        /// right overhang and never negative. Only points with a label, a bar style and outside
        /// placement count. A category's extreme adds room only if it is not already clipped at the
        /// axis limit. Example: MinValue -10, Resolution 2, category min -10, label width 15. The
        /// label then ends at -35 against a start of -20, giving left 15.
        /// </summary>
        public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
        {
            var startLocation     = axis.MinValue * axis.Resolution;
            var negativeGuideX    = startLocation;
            var positiveGuideX    = axis.MaxValue * axis.Resolution;
            var endLocation       = positiveGuideX;
            foreach (var category in vector.Categories)
            {
                var (minValue, maxValue) = PlotComponentResources.CalculateClusteredMinMax(category);
                foreach (var dataPoint in category.DataPoints)
                {
                    var label = dataPoint.Label;
                    if (label is null) continue;
                    var style = dataPoint.Style as BarPlotElementStyle;
                    if (style is null) continue;
                    var placement = label.LabelPlacement as LabelPlacementOutside;
                    if (placement is null) continue;
                    // Comparisons with a null DataPoint are false, so null values never add
                    // spacing.
                    if (dataPoint.DataPoint < 0 && minValue >= axis.MinValue - c_clippingThreshold)
                    {
                        var x            = minValue * axis.Resolution;
                        var labelText    = LabelRenderingResource.CalculateTotalLabelWidth(label);
                        var labelX       = x - labelText;
                        negativeGuideX   = Math.Min(negativeGuideX, x);
                        startLocation    = Math.Min(startLocation,  labelX);
                    }
                    if (dataPoint.DataPoint >= 0 && maxValue <= axis.MaxValue + c_clippingThreshold)
                    {
                        var x          = maxValue * axis.Resolution;
                        var labelText  = LabelRenderingResource.CalculateTotalLabelWidth(label);
                        var labelX     = x + labelText;
                        positiveGuideX = Math.Max(positiveGuideX, x);
                        endLocation    = Math.Max(endLocation,    labelX);
                    }
                }
            }

            endLocation    = Math.Max(endLocation, positiveGuideX);
            startLocation  = Math.Min(startLocation, negativeGuideX);
            var left       = Math.Max(0, negativeGuideX - startLocation);
            var right      = Math.Max(0, endLocation - positiveGuideX);
            return new AuxiliarySpacing(left, right);
        }
        /// <summary>
        /// Only the vector's first axis-break setting is used. Legacy mode uses the
        /// positive-minimum rule, and manual mode resolves a break no smaller than the size
        /// computed for the categories. Any other mode gives no break.
        /// </summary>
        public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, Double resolution, IMatrixInfoProvider matrixInfoProvider, Double dataMinValue, Double dataMaxValue)
        {
            var modableBreak = vector.AxisBreaks.First();
            switch (modableBreak.State)
            {
                case AxisBreakMode.Legacy:
                {
                    return CalculateLegacyAxisBreak(vector, modableBreak.AxisBreakKey);
                }
                case AxisBreakMode.Manual:
                {
                    var minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, modableBreak, ChartDirection.Vertical);
                    return DefaultAxisBreakResolver.Resolve(vector.Categories, modableBreak, resolution, minimumSize, dataMinValue, dataMaxValue);
                }
                default:
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Shares the clustered min/max calculation also used per category in
        /// CalculateAuxiliaryWidth.
        /// </summary>
        public (Double, Double) CalculateMinMax(ICategoricalPlotVector vector) => PlotComponentResources.CalculateClusteredMinMax(vector);
    }
}
