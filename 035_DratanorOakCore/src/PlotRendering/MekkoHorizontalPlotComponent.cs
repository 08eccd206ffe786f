/*
 * Lays out an ordinary stacked bar chart on a horizontal category axis, with bars stacked by their
 * actual values. Arrange drives the work. CalculateAllDataPoints walks the categories, and
 * CalculatePointsForCategory stacks each category's points on a fresh ValueStack of data values,
 * placing them through the space's unclipped value positions in CalculateDataPointLocation. The
 * resulting bars then feed bar map elements, axis breaks, series labels and auxiliaries in that
 * order, each step reassigning one IPlotArrangeMap. The component also answers axis-break,
 * auxiliary-spacing and value-range queries from the vector and axis alone, with
 * CalculateAxisBreak choosing between a legacy rule and the manual resolver.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Performs arranging of mekko (stacked) bar chart.
    /// </summary>
    public sealed class MekkoHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
    {
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly MekkoHorizontalPlotComponent Instance = new();

        /// <summary>
        /// The default automatic size as relative value to category.
        /// </summary>
        private const double c_automaticRelative = 0.75;

        /// <summary>
        /// Treshold for clipping to get rid of drifting
        /// </summary>
        private const double c_clippingThreshold = 0.000001;

        /// <summary>
        /// The default size in case Automatic is true and percent is 0.
        /// </summary>
        private const double c_defaultWidth = 60;

        /// <summary>
        /// Margin between total and last box
        /// </summary>
        private const double c_totalLabelMargin = 2;

        /// <summary>
        /// Do not allow public construction
        /// </summary>
        private MekkoHorizontalPlotComponent()
        { }

        /// <summary>
        /// Arranges the auxiliaries
        /// </summary>
        /// <param name="arrangeMap">Arrange map (source)</param>
        /// <param name="plotPackage">Plot arrange environment</param>
        /// <param name="vectorPackage">Vector arrange environment</param>
        /// <param name="valuePoints">bars to be a base for level differences</param>
        /// <returns>Arrange map with auxiliaries</returns>
        private IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
        {
            // Auxiliaries are read only from categorical vectors; other vectors return the map
            // untouched.
            if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
            {
                return arrangeMap;
            }

            // Only the first auxiliary of each cluster decides how the cluster is arranged. A null
            // from an empty cluster matches no type and keeps the map.
            foreach (IEnumerable<IPlotAuxiliary> drawables in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
            {
                IPlotAuxiliary auxiliary = drawables.FirstOrDefault()!;
                // Level differences take the computed bars, while value lines and stacked value
                // jumps work from the packages. Other auxiliary types pass the map through.
                arrangeMap = auxiliary switch
                {
                    LevelDifferenceAuxiliary ldaux => LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints)
                        .Arrange(ldaux, plotPackage, vectorPackage, arrangeMap),
                    ValueLineAuxiliary vlaux => ValueLineHorizontalComponent.Instance
                        .Arrange(vlaux, plotPackage, vectorPackage, arrangeMap),
                    StackedValueJumpAuxiliary svjaux => StackedValueJumpHorizontalComponent.Instance
                        .Arrange(svjaux, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap
                };
            }

            // Called once the loop ends, so the value points receive the map including every
            // auxiliary.
            valuePoints.ApplyLabelMapChange(_ => arrangeMap);
            return arrangeMap;
        }

        /// <summary>
        /// Calculates points for all series belonging to this data vector
        /// </summary>
        /// <param name="vector">Data vector having ValueSets</param>
        /// <param name="space">Plot space owning the vector</param>
        /// <returns>Collection of bars</returns>
        private ValuePointContainerStacked<BarPoint> CalculateAllDataPoints(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space)
        {
            ICategoryAxis axis = space.CategoryAxis;
            // A single container gathers bars and total labels across categories, ordered by
            // category.
            ValuePointContainerStacked<BarPoint> container = new(ValuePointOrderingMode.Category);

            // Cast throws InvalidCastException if a category is not a CategoryStacked.
            foreach (CategoryStacked category in vector.Categories.Cast<CategoryStacked>())
            {
                int index = category.Index;
                // Cell edges come from this index and the next on the category axis, and a missing
                // position becomes 0. Invalid guides skip the category's bars and totals.
                double left = axis.GetPosition(index).GetValueOrDefault();
                double right = axis.GetPosition(index + 1).GetValueOrDefault();
                HorizontalCellGuides cellGuides = new HorizontalCellGuides(left, right, category.Margin);

                if (cellGuides.IsValid)
                {
                    container = CalculatePointsForCategory(space, category, cellGuides, container);
                }
            }

            return container;
        }

        /// <summary>
        /// Calculate the clipped location and size of the data point
        /// </summary>
        /// <returns>Clipped data point location and info whether any of the data points fits in the plot area</returns>
        private static (bool isInside, double yPosition, double height) CalculateDataPointLocation(ChartDataPoint dp,
                                                                                                   HorizontalCategoricalPlotSpace space,
                                                                                                   ValueStack stack)
        {
            // A point without a value is placed as 0. It takes the positive side and produces a
            // zero-height bar.
            double value = dp.DataPoint.GetValueOrDefault();
            double from = value >= 0 ? stack.PositiveMark : stack.NegativeMark;

            // Both bar ends are mapped without clipping, and taking the min and max keeps the
            // rectangle valid whichever way the axis runs. Example: positive mark 40 and value 20
            // map the values 40 and 60, and the smaller position becomes the top.
            double fromPosition = space.ValueUnclippedPosition(from);
            double toPosition = space.ValueUnclippedPosition(from + value);
            double yPosition = Math.Min(fromPosition, toPosition);
            double height = Math.Max(fromPosition, toPosition) - yPosition;

            bool isInside = true;
            double bottom = space.Bounds.Bottom;
            double top = space.Bounds.Top;
            // This bottom clip clamps both height and position. A bar at y 240 with height 30
            // against bottom 220 becomes y 220, height 0 and outside; one at y 200 with height 60
            // becomes height 20 and stays inside.
            if (yPosition + height > bottom + c_clippingThreshold)
            {
                isInside = yPosition < bottom;
                height = Math.Max(bottom - yPosition, 0);
                yPosition = Math.Min(bottom, yPosition);
            }

            // The top clip runs second, so its isInside wins. Top 20, y 10 and height 30 give y
            // 20, height 20, inside; a bar wholly above the top ends with height 0.
            if (yPosition < top - c_clippingThreshold)
            {
                isInside = yPosition + height > top;
                height = Math.Max(yPosition + height - top, 0);
                yPosition = top;
            }

            return (isInside, yPosition, height);
        }

        /// <summary>
        /// Legacy break: when every value is positive and the smallest value still takes more than
        /// 25 pixels, this returns a break built from the key, 0, that smallest value and the
        /// 25-pixel minimum. Otherwise it returns null.
        /// </summary>
        private static AxisBreak? CalculateLegacyAxisBreak(
            PlotVectorHorizontal vector,
            double resolution,
            AxisBreakKey key)
        {
            const int MIN_PIXEL_SIZE = 25;

            // Zero counts as not positive, so any zero or negative value disables the break. Null
            // values are ignored, and with none left All is true.
            bool noNegatives = vector.Categories
                .SelectMany(c => c.DataPoints)
                .Select(x => x.DataPoint)
                .ExceptNulls()
                .All(x => x > 0);

            if (noNegatives == false)
            {
                return null;
            }

            // DefaultIfEmpty keeps Min from throwing when there are no values; the resulting 0
            // then fails the pixel test below.
            double minimumDataPoint = vector.Categories
                .SelectMany(c => c.DataPoints)
                .Select(x => x.DataPoint)
                .ExceptNulls()
                .DefaultIfEmpty(0)
                .Min();

            // Example: at resolution 0.5, a smallest value of 100 spans 50 pixels and gets a
            // break, while 40 spans 20 pixels and gets none.
            if (minimumDataPoint * resolution <= MIN_PIXEL_SIZE)
            {
                return null;
            }

            return new AxisBreak(key, 0, minimumDataPoint, MIN_PIXEL_SIZE);
        }

        /// <summary>
        /// Calculates bars for single category
        /// </summary>
        /// <param name="space">Space owning vector</param>
        /// <param name="category">Category to be calcualted</param>
        /// <param name="cellGuides">dimensions of the category cell</param>
        /// <param name="container">Collection of calculated bars for current vector</param>
        /// <returns>Collection of bars</returns>
        private static ValuePointContainerStacked<BarPoint> CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, CategoryStacked category, HorizontalCellGuides cellGuides, ValuePointContainerStacked<BarPoint> container)
        {
            // A fresh stack per category holds data values, not pixels, so its marks are in axis
            // units.
            ValueStack stack = new();

            foreach (ChartDataPoint dp in category.DataPoints)
            {
                // Every bar-styled point is laid out, including those without a value.
                if (dp.Style is BarPlotElementStyle bs)
                {
                    (bool isInside, double yPosition, double height) = CalculateDataPointLocation(dp, space, stack);

                    // A bar that falls wholly outside keeps its place in the container but loses
                    // its label.
                    ChartLabel? label = isInside ? dp.Label : null;

                    double value = dp.DataPoint!.GetValueOrDefault();

                    double width          = StackedModule.GetWidth(bs.Size, cellGuides.WidthSafe);
                    double xPosition      = cellGuides.LeftSafe + (cellGuides.RightSafe - cellGuides.LeftSafe - width) / 2.0;

                    BarPoint element = new BarPoint(new Rectangle(xPosition, yPosition, width, height),
                                                     bs,
                                                     label,
                                                     dp.CategoryIndex,
                                                     dp.SeriesIndex,
                                                     value,
                                                     dp.SeriesSyntaxNodePath
                                                     );
                    // The element is stored even when it is outside, so every bar-styled point
                    // gets a bar.
                    container.Add(element);

                    // The push follows placement because the point starts at the mark before its
                    // own value is added. Null values leave the stack unchanged.
                    if (dp.DataPoint is not null)
                    {
                        stack.Push(dp.DataPoint.Value);
                    }
                }
            }

            IValueAxis axis = space.ValueAxis;

            // Marks are already in axis units, so they are compared with MinValue and MaxValue
            // directly, allowing drift. A label is added only when one is created.
            if (category.NegativeTotalChartLabel is not null &&
                stack.NegativeMark > axis.MinValue - c_clippingThreshold &&
                stack.NegativeMark < axis.MaxValue + c_clippingThreshold)
            {
                if (StackedModule.CreateHorizontalTotalLabel(
                    category.NegativeTotalChartLabel,
                    stack.NegativeMark,
                    space,
                    cellGuides,
                    category.Index,
                    c_totalLabelMargin) is { } label)
                {
                    container.Add(label);
                }
            }

            if (category.PositiveTotalChartLabel is not null &&
                stack.PositiveMark < axis.MaxValue + c_clippingThreshold &&
                stack.PositiveMark > axis.MinValue - c_clippingThreshold)
            {
                // The positive total follows the negative one; the literal margin 2 equals
                // c_totalLabelMargin.
                if (StackedModule.CreateHorizontalTotalLabel(category.PositiveTotalChartLabel, stack.PositiveMark, space, cellGuides, category.Index, 2) is { } label)
                {
                    container.Add(label);
                }
            }

            return container;
        }

        /// <summary>
        /// Creates gizmo source for a stacked value
        /// </summary>
        private StackedBarSeriesElementGizmoSource GetGizmoSourceForValue(BarPoint value)
        {
            return new StackedBarSeriesElementGizmoSource(value, ChartDirection.Horizontal);
        }

        /// <summary>
        /// Arranges vector
        /// </summary>
        /// <param name="plotPackage">Arrange environment for plot</param>
        /// <param name="vectorPackage">Arrange environment for vector</param>
        /// <returns>The same arrange environment for fluent interface.</returns>
        public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
        {
            // Spaces and vectors of other types leave the package unchanged.
            if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
            {
                return vectorPackage;
            }

            if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
            {
                return vectorPackage;
            }

            Rectangle spaceBounds = space.Bounds;
            Plot plot = plotPackage.Plot;
            // The bottom, origin and top y values are shared by the origin clipper and the series
            // labels.
            PlotGuides plotGuides = new(spaceBounds.Bottom, space.Origo.Y, spaceBounds.Top, PlotCutAway.FromSpace(space));
            HorizontalOriginClipper originClipper = HorizontalOriginClipper.Create(plotGuides, vector.CategoryAxis, vector.OrigoLine);
            IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;

            // First calculate all data points (bars)
            ValuePointContainerStacked<BarPoint> valuePoints = CalculateAllDataPoints(vector, space);
            // The bar container's map, with bars and total labels, is merged first.
            arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

            var breaks = vector.GetAxisBreakVisuals();

            // This is a deferred query. AddRange and ArrangeAxisBreaks each enumerate it, and each
            // enumeration wraps every stored bar in new map elements carrying the break visuals, a
            // gizmo source and the origin clipper.
            IEnumerable<StackedBarSeriesMapElement> mapElements = valuePoints.Series.SelectMany(s => s.Values.Select(bp =>
                     new StackedBarSeriesMapElement(bp, breaks, GetGizmoSourceForValue(bp), originClipper)));

            // Then actual bars (breakable ones and not)
            arrangeMap = arrangeMap.AddRange(mapElements);

            // Then axis breaks
            IPlotArrangeMap axisBreakMap = mapElements.ArrangeAxisBreaks(
                space.Bounds,
                space.ValueAxis,
                space.Origo.Y,
                ChartDirection.Horizontal,
                vector.GetVisuals());

            // Here the axis-break map is merged after the bars are already added.
            arrangeMap = arrangeMap.Merge(axisBreakMap);

            // Then series labels
            arrangeMap = arrangeMap.Merge(SeriesLabelModule.CreateHorizontalSeriesLabels(valuePoints, plotGuides.Origin, breaks));
            // Full series labels read the map built so far, after which total labels are pushed
            // upward.
            arrangeMap = SeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, space);
            arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

            // Then auxiliaries
            arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

            // Auxiliaries were arranged last against the finished bars and labels; only ArrangeMap
            // is replaced in the returned copy.
            return vectorPackage with { ArrangeMap = arrangeMap };
        }

        /// <summary>
        /// Calculates the height of vector's auxiliaries
        /// </summary>
        /// <param name="vector">Vector to be calculated</param>
        /// <param name="axis">Its value axis to be used during calculation</param>
        /// <returns>Spacing of auxiliaries</returns>
        public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
        {
            double top = 0;
            double bottom = 0;
            double max = 0;
            double min = 0;

            // As named, top and bottom both follow the lower side, and max and min both follow the
            // upper side. All are in pixels, starting from the axis ends times resolution.
            top = bottom = axis.MinValue * axis.Resolution;
            max = min = axis.MaxValue * axis.Resolution;

            foreach (CategoryStacked category in vector.Categories.Cast<CategoryStacked>())
            {
                (double minCat, double maxCat) =  category.CalculateStackedMinMax();

                // A stack whose minimum stays within the axis minimum, allowing drift, can push
                // the lower side down by its negative total label's height, which includes
                // c_totalLabelMargin.
                if (!(minCat < axis.MinValue - c_clippingThreshold))
                {
                    double minbp = minCat * axis.Resolution;
                    double labelHeight = category.NegativeTotalChartLabel.CalculateTotalLabelHeight(c_totalLabelMargin);
                    double negativetop = minbp - labelHeight;

                    top = Math.Min(top, minbp);
                    bottom = Math.Min(bottom, negativetop);
                }

                // Symmetrically, a stack within the axis maximum can push the upper side up by its
                // positive total label's height.
                if (!(maxCat > axis.MaxValue + c_clippingThreshold))
                {
                    double maxbp = maxCat * axis.Resolution;
                    double labelHeight = category.PositiveTotalChartLabel.CalculateTotalLabelHeight(c_totalLabelMargin);
                    double postop = maxbp + labelHeight;

                    max = Math.Max(max, maxbp);
                    min = Math.Max(min, postop);
                }
            }

            foreach (IPlotAuxiliary auxiliary in vector.Auxiliaries)
            {
                // Stacked CAGR and value-jump auxiliaries can only raise the upper extent to their
                // top spacing.
                if (auxiliary is StackedCagrAuxiliary cagraux)
                {
                    SpacingData spacing = StackedCagrHorizontalComponent.Instance.CalculateSpacing(cagraux, vector, axis);
                    min = Math.Max(min, spacing.Top);
                    continue;
                }

                if (auxiliary is StackedValueJumpAuxiliary vjaux)
                {
                    SpacingData spacing = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(vjaux, vector, axis);
                    min = Math.Max(min, spacing.Top);
                    continue;
                }

                if (auxiliary is ValueLineAuxiliary vlaux)
                {
                    _ = ValueLineHorizontalComponent.Instance.CalculateSpacing(vlaux, vector, axis);
                    continue;
                }
            }

            // Spacing is the reach of labels and auxiliaries past the farthest bar edge, floored
            // at 0. Example: axis maximum 100 at resolution 2 gives max and min 200; a stack
            // maximum of 100 with a 14-pixel label gives min 214 and top spacing 14.
            double bottomSpacing = Math.Max(0, top - bottom);
            double topSpacing = Math.Max(0, min - max);

            return new AuxiliarySpacing(bottomSpacing, topSpacing);
        }

        /// <inheritdoc/>
        public AxisBreak? CalculateAxisBreak(
            PlotVectorHorizontal vector,
            double resolution,
            IMatrixInfoProvider matrixInfoProvider,
            double dataMinValue,
            double dataMaxValue)
        {
            // Only the first configured break is considered; First throws
            // InvalidOperationException when the vector has none.
            ModableAxisBreak axisBreak = vector.AxisBreaks.First();

            // Legacy mode uses the pixel rule above, and any mode other than Legacy or Manual
            // yields no break. Manual mode delegates to the resolver with a minimum size computed
            // for horizontal layout; OfType drops categories that are not CategoryStacked instead
            // of throwing.
            return axisBreak.State switch
            {
                AxisBreakMode.Legacy => CalculateLegacyAxisBreak(vector, resolution, axisBreak.AxisBreakKey),
                AxisBreakMode.Manual => DefaultAxisBreakResolver.Resolve(
                    vector.Categories.OfType<CategoryStacked>().ToImmutableArray(),
                    axisBreak,
                    resolution,
                    AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, axisBreak, ChartDirection.Horizontal),
                    dataMinValue,
                    dataMaxValue),
                _ => null
            };
        }

        /// <summary>
        /// Calculates minimum and mmaximum values used in the vector (used for axis offsets)
        /// </summary>
        /// <param name="vector">Vector to be calculated</param>
        public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
        {
            // The range is the vector's raw stacked minimum and maximum, with no per-category
            // normalising.
            return vector.CalculateStackedMinMax();
        }
    }
}
