/*
 * Lays out waterfall bars for a chart whose categories run down the rows and whose values run
 * horizontally. Arrange stacks each category's data points from the category offset into bar
 * rectangles and records any value-axis clipping. It then adds the following to the arrange map,
 * in order: series map elements, axis breaks, series labels, clipping markers, pushed total labels
 * and auxiliaries. A ClippingTracker is passed through the point calculation and used by Arrange.
 * CalculateMinMax, CalculateAuxiliaryWidth and CalculateAxisBreak supply the value range, the
 * extra room for total labels and the axis break before arranging. The type keeps no instance
 * state, so one shared instance serves every chart.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class WaterfallVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
    {
        /// <summary>
        /// The constructor is private and there are no instance fields, so this single instance can
        /// be reused across charts.
        /// </summary>
        public static readonly WaterfallVerticalPlotComponent Instance = new WaterfallVerticalPlotComponent();

        /// <summary>
        /// Fraction of the safe cell height used by bars whose size is Automatic, e.g. 0.75 × 40 =
        /// 30 pixels.
        /// </summary>
        private const double c_automaticRelative = 0.75;
        /// <summary>
        /// Fixed bar height for FitToContent, independent of the cell height.
        /// </summary>
        private const double c_defaultHeight = 60;
        /// <summary>
        /// Gap between a stack end and its total label; CalculateAuxiliaryWidth reserves space with
        /// the same margin.
        /// </summary>
        private const double c_totalLabelMargin = 4;

        private WaterfallVerticalPlotComponent()
        {
        }

        /// <summary>
        /// Only categorical vectors get auxiliaries. Each arranger returns a new map that is passed
        /// on to the next one, so clusters are applied in the order given by AuxiliaryModule.
        /// </summary>
        private IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
        {
            if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
            {
                return arrangeMap;
            }

            var clusters = AuxiliaryModule.OrderAndClusterAuxiliaries(vector);
            foreach (var cluster in clusters)
            {
                // An empty cluster yields null here, falls to the default arm and leaves the map
                // unchanged.
                var first = cluster.FirstOrDefault();
                // Checks for at least two members without counting the whole cluster; multi-member
                // clusters are arranged together only when led by a StackedValueJumpAuxiliary.
                if (cluster.Skip(1).Any())
                {
                    arrangeMap = first switch
                    {
                        StackedValueJumpAuxiliary _ => StackedValueJumpVerticalComponent.Instance.ArrangeCluster(cluster, plotPackage, vectorPackage, arrangeMap),
                        _ => arrangeMap,
                    };
                }
                else
                {
                    // Single auxiliaries are dispatched by runtime type; the level-difference
                    // component is built from the arranged bar points rather than taken from a
                    // shared instance.
                    arrangeMap = first switch
                    {
                        StackedCagrAuxiliary a => StackedCagrVerticalComponent.Instance.Arrange(a, plotPackage, vectorPackage, arrangeMap),
                        StackedValueJumpAuxiliary a => StackedValueJumpVerticalComponent.Instance.Arrange(a, plotPackage, vectorPackage, arrangeMap),
                        LevelDifferenceAuxiliary a => LevelDifferenceVerticalComponent.FromBarPoint(valuePoints).Arrange(a, plotPackage, vectorPackage, arrangeMap),
                        ValueLineAuxiliary a => ValueLineVerticalComponent.Instance.Arrange(a, plotPackage, vectorPackage, arrangeMap),
                        ConnectorAuxiliary a => ConnectorVerticalComponent.Instance.Arrange(a, vectorPackage, valuePoints, arrangeMap, true),
                        _ => arrangeMap,
                    };
                }
            }

            return arrangeMap;
        }

        /// <summary>
        /// A category counts as empty when its values sum to about zero, with missing values taken
        /// as 0; e.g. +5 and −5 mark every bar of that category as empty.
        /// </summary>
        private IEnumerable<WaterfallSeriesMapElement> ArrangeCategory(CategoryData<BarPoint> category, VerticalOriginClipper originClipper, ImmutableArray<AxisBreakVisual> axisBreakVisuals, double origin)
        {
            bool empty = category.Values.Sum(c => c.Value.GetValueOrDefault()).IsCloseTo(0);

            return category.Values.Select(barPoint => new WaterfallSeriesMapElement(barPoint, empty, IsCrossing(barPoint, originClipper, origin), ChartDirection.Horizontal, originClipper, axisBreakVisuals));
        }

        /// <summary>
        /// Only WaterfallCategory entries are used, and categories whose cell guides are invalid
        /// produce no bars. Each category stacks from its own Offset.
        /// </summary>
        private static (ValuePointContainerStacked<BarPoint> container, ClippingTracker clippingTracker) CalculateAllDataPoints(PlotVectorVertical vector, ChartFlowDirection direction, VerticalCategoricalPlotSpace space, IMatrixInfoProvider info)
        {
            var group = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
            var clipping = new ClippingTracker();

            var categories = vector.Categories.OfType<WaterfallCategory>();
            if (direction == ChartFlowDirection.RightToLeft)
            {
                // Right-to-left flow reverses the order in which categories are added to the
                // category-ordered container.
                categories = categories.Reverse();
            }

            foreach (var category in categories)
            {
                var guides = CalculateCellGuidesForCategory(category, info);
                if (!guides.IsValid)
                {
                    continue;
                }

                (group, clipping) = CalculatePointsForCategory(space, category.Offset, guides, category, group, clipping);
            }

            return (group, clipping);
        }

        /// <summary>
        /// The cell starts at the top of the category's first row and spans ChartDirectionSpan
        /// rows; e.g. index 2 with top 40, span 2 and row heights 20 and 25 gives bottom 85.
        /// </summary>
        private static VerticalCellGuides CalculateCellGuidesForCategory(WaterfallCategory category, IMatrixInfoProvider info)
        {
            var startIndex = category.Index;
            var top = info.GetRowTop(startIndex);
            var height = Enumerable.Range(startIndex, category.ChartDirectionSpan).Sum(x => info.GetRowHeight(x));
            var bottom = top + height;

            return new VerticalCellGuides(top, bottom, category.Margin);
        }

        /// <summary>
        /// Positive values stack on the positive mark and negative values on the negative mark,
        /// both measured from previousTop. E.g. offset 100, positive mark 30 and value 20 draws
        /// from 130 to 150. Each clipped end is reported to the tracker. The point is the smaller
        /// pixel position and the size is the distance between the ends.
        /// </summary>
        private static (bool valid, double point, double size) CalculateDataPointLocation(ChartDataPoint dp, VerticalCategoricalPlotSpace space, double previousTop, ValueStack stack, ClippingTracker clippingTracker)
        {
            var value = dp.DataPoint.GetValueOrDefault();
            var barMark = dp.DataPoint >= 0 ? stack.PositiveMark : stack.NegativeMark;

            // draw from
            (var top, var topLocation) = space.ValueClippedPosition(previousTop + barMark);
            if (topLocation != ClippingLocation.Inside)
            {
                clippingTracker.RegisterClipping(topLocation);
            }

            // draw to
            (var bottom, var bottomLocation) = space.ValueClippedPosition(previousTop + barMark + value);
            if (bottomLocation != ClippingLocation.Inside)
            {
                clippingTracker.RegisterClipping(bottomLocation);
            }

            var point = Math.Min(top, bottom);
            var size = Math.Max(top, bottom) - point;

            // A bar is kept when both ends are inside, or when its ends are clipped at different
            // locations so part of it still crosses the plot. When both ends are clipped at the
            // same location, the bar is dropped.
            bool valid = (topLocation == ClippingLocation.Inside && bottomLocation == ClippingLocation.Inside) || topLocation != bottomLocation;

            return (valid, point, size);
        }

        private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector, double resolution, Oak.Core.Plotting.AxisBreakKey key)
        {
            const int c_size = 25;
            var values = vector.Categories.Cast<WaterfallCategory>().Select(c => c.CalculateDipValue());

            if (values.All(x => x.GreaterThan(0)))
            {
                var min = values.Min();
                if (min * resolution > c_size)
                {
                    return new AxisBreak(key, 0, min, c_size);
                }
            }

            return null;
        }

        /// <summary>
        /// A new ValueStack per category resets the marks for every category. After the bars, total
        /// labels are created at the final negative and positive marks.
        /// </summary>
        private static (ValuePointContainerStacked<BarPoint> container, ClippingTracker clippingTracker) CalculatePointsForCategory(VerticalCategoricalPlotSpace space, double previousTop, VerticalCellGuides verticalGuides, WaterfallCategory category, ValuePointContainerStacked<BarPoint> container, ClippingTracker clippingTracker)
        {
            var stack = new ValueStack();
            foreach (var dp in category.DataPoints)
            {
                // skip empty datapoints
                if (!dp.DataPoint.HasValue || dp.Style is not BarPlotElementStyle style)
                {
                    continue;
                }

                // calculate the location of the data point
                (var valid, var point, var size) = CalculateDataPointLocation(dp, space, previousTop, stack, clippingTracker);
                if (valid)
                {
                    // The bar height comes from the style size measured against the safe cell
                    // area.
                    var height = GetHeight(style.Size, verticalGuides);

                    // pad the cell if needed
                    var top = verticalGuides.TopSafe + (verticalGuides.BottomSafe - verticalGuides.TopSafe - height) / 2;

                    var barPoint = new BarPoint(new Rectangle(point, top, size, height), style, dp.Label, dp.CategoryIndex, dp.SeriesIndex, dp.DataPoint.Value, dp.SeriesSyntaxNodePath);
                    container.Add(barPoint);
                }

                // move the stack
                stack.Push(dp.DataPoint.Value);
            }

            var waterfallTotalLabel = category.NegativeTotalChartLabel;
            if (waterfallTotalLabel != null)
            {
                // The negative mark serves both as the label's value position, offset by the
                // category start, and as the sign that chooses its side.
                var label = CreateWaterfallTotalLabel(waterfallTotalLabel, previousTop + stack.NegativeMark, stack.NegativeMark, space, verticalGuides, c_totalLabelMargin);
                if (label != null)
                {
                    container.Add(label);
                }
            }

            waterfallTotalLabel = category.PositiveTotalChartLabel;
            if (waterfallTotalLabel != null)
            {
                var label = CreateWaterfallTotalLabel(waterfallTotalLabel, previousTop + stack.PositiveMark, stack.PositiveMark, space, verticalGuides, c_totalLabelMargin);
                if (label != null)
                {
                    container.Add(label);
                }
            }

            return (container, clippingTracker);
        }

        /// <summary>
        /// Returns null when the stack end is clipped. Otherwise the label sits beside that end:
        /// left of it for a negative segment and right of it otherwise. It is centered on the full
        /// cell rather than the safe area. E.g. end 200, margin 4 and width 30 on a negative
        /// segment give x = 166.
        /// </summary>
        private static LabelMapElement? CreateWaterfallTotalLabel(ChartLabel label, double totalValue, double segmentValue, VerticalCategoricalPlotSpace space, VerticalCellGuides cellGuides, double labelMargin = c_totalLabelMargin)
        {
            var clippedPosition = space.HorizontalClippedPosition(totalValue);
            if (clippedPosition.ClippingLocation != ClippingLocation.Inside)
            {
                return null;
            }

            var size = label.Size;
            var side = clippedPosition.Position;

            var x = segmentValue < 0 ? side - labelMargin - size.Width : side + labelMargin;
            var y = cellGuides.Top + (cellGuides.Height - size.Height) / 2;

            // adjust for offset
            var bounds = new Rectangle(x, y, size.Width, size.Height);
            if (label.LabelPlacement is LabelPlacementManualRelative relativePlacement)
            {
                var originalSign = segmentValue < 0 ? -1 : 1;
                var originalPosition = new Point(side, y + size.Height / 2);

                // A manual relative offset moves the bounds. The anchoring keeps the unshifted end
                // point and records whether the offset points away from the bar, meaning its dot
                // product with the segment's direction is positive.
                bounds = bounds.Offset(relativePlacement.Offset);

                // we need to preserve that information through the offset
                var anchoring = LabelAnchoring.Create(originalPosition, bounds, relativePlacement.Offset.Dot(Vector.Right * originalSign) > 0);

                return LabelMapElement.Create(label, bounds).WithAnchoring(anchoring);
            }
            else
            {
                return LabelMapElement.Create(label, bounds);
            }
        }

        /// <summary>
        /// Absolute lengths are capped at the safe height. Relative lengths are percentages, e.g.
        /// 50 gives half the safe height. An unset state throws.
        /// </summary>
        private static double GetHeight(Modification.ModableLength size, VerticalCellGuides verticalGuides)
        {
            return size.State switch
            {
                ModableLengthState.Automatic => c_automaticRelative * verticalGuides.HeightSafe,
                ModableLengthState.FitToContent => c_defaultHeight,
                ModableLengthState.Absolute => Math.Min(size.Length, verticalGuides.HeightSafe),
                ModableLengthState.Relative => size.Length / 100.0 * verticalGuides.HeightSafe,
                ModableLengthState.FitToSize => verticalGuides.HeightSafe,
                _ => throw new InvalidOperationException("State must be set"),
            };
        }

        /// <summary>
        /// True only when the bar reaches past both edges of the origin line's thickness band; e.g.
        /// origin 100 and thickness 2 need left &lt; 99 and right &gt; 101.
        /// </summary>
        private bool IsCrossing(BarPoint barPoint, VerticalOriginClipper originClipper, double origin)
        {
            return
                barPoint.Bounds.Left < origin - originClipper.OriginThickness / 2 &&
                barPoint.Bounds.Right > origin + originClipper.OriginThickness / 2;
        }

        /// <summary>
        /// Returns the package unchanged unless both the space and the vector have the vertical
        /// categorical types. Axis breaks are derived from the series elements, and auxiliaries run
        /// last so they see every other element.
        /// </summary>
        public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
        {
            if (vectorPackage.Space is not VerticalCategoricalPlotSpace space)
            {
                return vectorPackage;
            }

            if (vectorPackage.PlotVector is not PlotVectorVertical vector)
            {
                return vectorPackage;
            }

            // Guides span the horizontal value range: left bound, origin x and right bound.
            var guides = new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space));
            var originClipper = VerticalOriginClipper.Create(guides, vector.CategoryAxis, vector.OrigoLine);
            // The flow direction is read from the vector's waterfall direction attribute and
            // decides the category stacking order.
            var waterfallFlowDirection = vector.GetAttribute<ChartFlowDirection>("Attribute_Waterfall_Direction");
            var (valuePoints, clippingTracker) = CalculateAllDataPoints(vector, waterfallFlowDirection, space, plotPackage.Info);

            var arrangeMap = vectorPackage.ArrangeMap;
            arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

            var axisBreaks = vector.GetAxisBreakVisuals();
            var labelPoints = valuePoints.Categories.SelectMany(category => ArrangeCategory(category, originClipper, axisBreaks, space.Origo.X));

            arrangeMap = arrangeMap.AddRange(labelPoints);

            var axisBreakCollection = AxisBreakResources.ArrangeAxisBreaks(labelPoints, space.Bounds, space.ValueAxis, space.Origo.X, ChartDirection.Horizontal, vector.GetVisuals());
            arrangeMap = arrangeMap.AddRange(axisBreakCollection);

            var seriesLabels = SeriesLabelModule.CreateVerticalSeriesLabels(valuePoints, guides, axisBreaks);
            arrangeMap = arrangeMap.Merge(seriesLabels);
            arrangeMap = SeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, space);
            arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(clippingTracker, space.Bounds));

            // push total labels
            arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Right);

            arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

            return vectorPackage with
            {
                ArrangeMap = arrangeMap
            };
        }

        /// <summary>
        /// Finds how far total labels reach past the axis ends and returns that overhang as
        /// spacing. E.g. min boundary 50, min stack position 60 and label width 20 give an actual
        /// min of 40, so spacingOne is 10. Clipped stack ends add nothing, and both spacings are
        /// never negative.
        /// </summary>
        public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
        {
            var minBoundary = axis.CalculateUnclippedPosition(axis.MinValue);
            var maxBoundary = axis.CalculateUnclippedPosition(axis.MaxValue);
            var start = minBoundary;
            var end = maxBoundary;

            foreach (var category in vector.Categories.Cast<WaterfallCategory>())
            {
                var (min, max) = PlotComponentResources.CalculateWaterfallMinMax(category);

                (var minPosition, var negativeSpacingValid) = axis.CalculateClippedPosition(min);
                if (negativeSpacingValid == ClippingLocation.Inside)
                {
                    var totalLabelWidth = LabelRenderingResource.CalculateTotalLabelWidth(category.NegativeTotalChartLabel, c_totalLabelMargin);
                    var actualMin = minPosition - totalLabelWidth;
                    start = Math.Min(start, actualMin);
                }

                // check the right sides

                (var maxPosition, var positiveSpacingValid) = axis.CalculateClippedPosition(max);
                if (positiveSpacingValid == ClippingLocation.Inside)
                {
                    var totalLabelWidth = LabelRenderingResource.CalculateTotalLabelWidth(category.PositiveTotalChartLabel, c_totalLabelMargin);
                    var actualMax = maxPosition + totalLabelWidth;
                    end = Math.Max(end, actualMax);
                }
            }

            var spacingOne = Math.Max(0, minBoundary - start);
            var spacingTwo = Math.Max(0, end - maxBoundary);
            return new AuxiliarySpacing(spacingOne, spacingTwo);
        }

        /// <summary>
        /// Only the vector's first axis break setting is used. Legacy and manual modes compute a
        /// break, and any other mode gives none.
        /// </summary>
        public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
        {
            // Legacy breaks run from 0 up to the smallest category dip. They are made only when
            // every dip is positive and that dip exceeds 25 pixels at this resolution; e.g. min 50
            // × 0.8 = 40 > 25.
            var axisBreak = vector.AxisBreaks.First();
            switch (axisBreak.State)
            {
                case AxisBreakMode.Legacy:
                    return CalculateLegacyAxisBreak(vector, resolution, axisBreak.AxisBreakKey);
                case AxisBreakMode.Manual:
                    // The manual break size is at least what the category rows need in the
                    // vertical direction.
                    var size = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, axisBreak, ChartDirection.Vertical);
                    return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<WaterfallCategory>().ToImmutableArray(), axisBreak, resolution, size, dataMinValue, dataMaxValue);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Starting both bounds at 0 keeps zero inside the range. Each category's stacked range is
        /// shifted by its offset; e.g. offset 100 and stacked (−20, 30) give (80, 130), so the
        /// result is (0, 130).
        /// </summary>
        public (double, double) CalculateMinMax(ICategoricalPlotVector vector)
        {
            var min = 0.0;
            var max = 0.0;

            foreach (var category in vector.Categories.Cast<WaterfallCategory>())
            {
                var (cMin, cMax) = PlotComponentResources.CalculateStackedMinMax(category);

                min = Math.Min(min, cMin + category.Offset);
                max = Math.Max(max, cMax + category.Offset);
            }

            return (min, max);
        }
    }
}
