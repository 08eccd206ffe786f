/*
 * Lays out a 100 percent stacked bar chart on a horizontal category axis, where each bar's height
 * is its share of its category's total of absolute values. Arrange is the entry point.
 * CalculateAllDataPoints walks the categories, and CalculatePointsForCategory stacks each
 * category's bars on a fresh ValueStack of pixel heights through CalculateDataPointLocation and
 * adds total labels. The resulting container then feeds axis breaks, bar map elements, series
 * labels and auxiliaries in that order, each step reassigning one IPlotArrangeMap that ends up in
 * a copy of the vector package. CalculateAuxiliaryHeight and CalculateMinMax are standalone
 * queries that read the vector and axis but not the arrange map.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Performs arranging of mekko100 (stacked 100) bar chart.
    /// </summary>
    public sealed class Mekko100HorizontalPlotComponent : IPlotVectorComponent, IPlotValueProvider
    {
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly Mekko100HorizontalPlotComponent Instance = new();

        /// <summary>
        /// Treshold for clipping to get rid of drifting
        /// </summary>
        private const double c_clippingThreshold = 0.000001;

        /// <summary>
        /// Do not allow public construction
        /// </summary>
        private Mekko100HorizontalPlotComponent()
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
            // Only categorical vectors carry the auxiliaries read below; any other vector leaves
            // the map as it came in.
            if (!(vectorPackage.PlotVector is ICategoricalPlotVector vector))
            {
                return arrangeMap;
            }

            // Each cluster is arranged by its first auxiliary alone. An empty cluster yields null,
            // which matches no type pattern and falls to the discard arm, keeping the map
            // unchanged.
            foreach (IEnumerable<IPlotAuxiliary> drawables in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
            {
                IPlotAuxiliary auxiliary = drawables.FirstOrDefault()!;
                // Level differences are built from the computed bars, so they follow the clipped
                // bar rectangles, while value lines need only the packages. Any other auxiliary
                // type adds nothing here.
                arrangeMap = auxiliary switch
                {
                    LevelDifferenceAuxiliary ldaux => LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints)
                        .Arrange(ldaux, plotPackage, vectorPackage, arrangeMap),
                    ValueLineAuxiliary vlaux => ValueLineHorizontalComponent.Instance
                        .Arrange(vlaux, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap
                };
            }

            // Runs after the loop, so the value points are given the map that already holds every
            // auxiliary's additions.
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
            // One container collects the bars and total labels of all categories, ordered by
            // category.
            ValuePointContainerStacked<BarPoint> container = new(ValuePointOrderingMode.Category);
            ICategoryAxis axis = space.CategoryAxis;

            // Cast throws InvalidCastException if any category is not a CategoryStacked100.
            foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
            {
                int index = category.Index;
                // The cell spans from this category's axis position to the position of the next
                // index; a position without a value becomes 0.
                double left = axis.GetPosition(index).GetValueOrDefault();
                double right = axis.GetPosition(index + 1).GetValueOrDefault();
                HorizontalCellGuides cellGuides = new HorizontalCellGuides(left, right, category.Margin);

                // Categories whose guides report invalid are skipped entirely, so they get no bars
                // and no total labels.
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
                                                                                                   double absoluteValue,
                                                                                                   double resolution,
                                                                                                   ValueStack stack)
        {
            double height;
            double origin;
            bool isInside;
            double baseValue;
            double topValue;

            // The caller only passes points whose value is present, so this throw is reached only
            // by a direct call with an empty point.
            if (dp.DataPoint is not { } value)
            {
                throw new ArgumentException("Cannot calculate location for a point without data", nameof(dp));
            }

            // Example: category values 30, -10 and 60 give absoluteValue 100, so the point 30 gets
            // factor 0.3 and, at resolution 200, height 60. A total close to zero gives factor 0
            // instead of a division by zero.
            double valueFactor = absoluteValue.IsCloseTo(0) ? 0 : Math.Abs(value) / absoluteValue;
            height = valueFactor * resolution;

            // Screen y falls as values rise. A non-negative bar's top sits at Origo.Y minus the
            // positive mark minus its own height, so it rests on the bars below it; a negative bar
            // starts at Origo.Y minus the negative mark. A zero value takes the positive branch
            // with height 0.
            origin = dp.DataPoint >= 0
                     ? space.Origo.Y - stack.PositiveMark - height
                     : space.Origo.Y - stack.NegativeMark;
            // The marks are read above before this push, and the push comes before any clipping,
            // so bars that end up outside still advance the stack and the next bar starts in the
            // right place.
            _ = dp.DataPoint >= 0
                ? stack.Push(height)
                : stack.Push(-height);
            isInside = true;

            baseValue = space.Bounds.Bottom;
            topValue = space.Bounds.Top;

            // Bottom clip: the bar is cut to end at the bottom bound and counts as inside only if
            // it starts above it. The threshold keeps floating-point drift from triggering the
            // clip. Example: origin 280, height 40, bottom 300 gives height 20.
            if (origin + height > baseValue + c_clippingThreshold)
            {
                isInside    = origin < baseValue;
                height      = baseValue - origin;
            }

            // Top clip: the bar is cut to start at the top bound. Example: top 0, origin -20,
            // height 50 gives origin 0 and height 30, still inside. Running second, this result
            // replaces the isInside set by the bottom clip.
            if (origin < topValue - c_clippingThreshold)
            {
                isInside    = origin + height > topValue;
                height      = origin + height - topValue;
                origin      = topValue;
            }

            return (isInside, origin, height);
        }

        /// <summary>
        /// Calculates bars for single category
        /// </summary>
        /// <param name="space">Space owning vector</param>
        /// <param name="category">Category to be calcualted</param>
        /// <param name="cellGuides">dimensions of the category cell</param>
        /// <param name="container">Collection of calculated bars for current vector</param>
        /// <returns>Collection of bars</returns>
        private static ValuePointContainerStacked<BarPoint> CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, CategoryStacked100 category, HorizontalCellGuides cellGuides, ValuePointContainerStacked<BarPoint> container)
        {
            // This total of absolute values is the 100 percent base. A null value adds 0, and
            // points of every style are included.
            double sum = category.DataPoints.Sum(x => Math.Abs(x.DataPoint!.GetValueOrDefault()));
            double resolution = space.ValueAxis.Resolution;
            // A fresh stack per category makes every column start at the origin.
            ValueStack stack = new();

            foreach (ChartDataPoint dp in category.DataPoints)
            {
                // Points without a value or without a bar style are skipped and do not move the
                // stack.
                if (dp.DataPoint.HasValue && dp.Style is BarPlotElementStyle bs)
                {
                    (bool isInside, double yPosition, double height) = CalculateDataPointLocation(dp, space, sum, resolution, stack);
                    if (isInside)
                    {
                        // The width comes from the style's size within the cell's safe width, and
                        // the bar is then centred in the safe span. Example: LeftSafe 100,
                        // RightSafe 160 and width 40 give x 110.
                        double width          = StackedModule.GetWidth(bs.Size, cellGuides.WidthSafe);
                        double xPosition      = cellGuides.LeftSafe + (cellGuides.RightSafe - cellGuides.LeftSafe - width) / 2.0;

                        BarPoint element = new BarPoint(new Rectangle(xPosition, yPosition, width, height),
                                                         bs,
                                                         dp.Label,
                                                         dp.CategoryIndex,
                                                         dp.SeriesIndex,
                                                         dp.DataPoint.Value,
                                                         dp.SeriesSyntaxNodePath
                                                         );
                        // Bars lying wholly outside the plot bounds are not stored.
                        container.Add(element);
                    }
                }
            }

            IValueAxis axis = space.ValueAxis;
            // The stack holds pixel heights, so dividing by resolution turns the mark back into
            // axis units before it is checked against MinValue and MaxValue with the drift
            // tolerance. Out-of-range totals get no label.
            double mk = stack.NegativeMark / resolution;
            if (category.NegativeTotalChartLabel is not null &&
                mk > axis.MinValue - c_clippingThreshold &&
                mk < axis.MaxValue + c_clippingThreshold)
            {
                // A label is stored only when CreateHorizontalTotalLabel returns one; 2 is passed
                // as the margin.
                if (StackedModule.CreateHorizontalTotalLabel(category.NegativeTotalChartLabel, mk, space, cellGuides, category.Index,
                    2) is { } label)
                {
                    container.Add(label);
                }
            }

            // The positive total uses the same conversion and range test and is added after the
            // negative one.
            double pm = stack.PositiveMark / resolution;
            if (category.PositiveTotalChartLabel is not null &&
                pm < axis.MaxValue + c_clippingThreshold &&
                pm > axis.MinValue - c_clippingThreshold)
            {
                if (StackedModule.CreateHorizontalTotalLabel(category.PositiveTotalChartLabel, pm, space, cellGuides, category.Index,
                    2) is { } label)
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
            // The guides hold the bottom, origin and top y values and are shared by the origin
            // clipper and the series labels.
            PlotGuides plotGuides = new(spaceBounds.Bottom, space.Origo.Y, spaceBounds.Top, PlotCutAway.FromSpace(space));
            HorizontalOriginClipper originClipper = HorizontalOriginClipper.Create(plotGuides, vector.CategoryAxis, vector.OrigoLine);
            IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;

            // First calculate all data points (bars)
            ValuePointContainerStacked<BarPoint> valuePoints = CalculateAllDataPoints(vector, space);
            // The bar container's own map, holding bars and total labels, is merged first.
            arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

            var breaks = vector.GetAxisBreakVisuals();

            // This is a deferred query. ArrangeAxisBreaks and AddRange each enumerate it, and each
            // enumeration wraps every stored bar in new map elements carrying the break visuals, a
            // gizmo source and the origin clipper.
            IEnumerable<StackedBarSeriesMapElement> mapElements = valuePoints.Series.SelectMany(s => s.Values.Select(bp =>
                new StackedBarSeriesMapElement(bp, breaks, GetGizmoSourceForValue(bp), originClipper)));

            // Then axis breaks
            IPlotArrangeMap axisBreakMap = mapElements.ArrangeAxisBreaks(
                space.Bounds,
                space.ValueAxis,
                space.Origo.Y,
                ChartDirection.Horizontal,
                vector.GetVisuals());

            // Here the axis-break map is merged before the bars are added.
            arrangeMap = arrangeMap.Merge(axisBreakMap);

            // Then actual bars
            arrangeMap = arrangeMap.AddRange(mapElements);

            // Then series labels
            arrangeMap = arrangeMap.Merge(SeriesLabelModule.CreateHorizontalSeriesLabels(valuePoints, plotGuides.Origin, breaks));
            // Full series labels are built from the map as it stands after the per-bar series
            // labels.
            arrangeMap = SeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, space);
            // Total labels are pushed upward before the auxiliaries, which come last so they are
            // arranged against the finished bars and labels.
            arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

            // Then auxiliaries
            arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

            // Only ArrangeMap is replaced in the returned copy of the package.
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

            // Despite their names, top and bottom both track the lower side, and max and min both
            // track the upper side. All are in pixels, seeded with the axis ends times resolution.
            top = bottom = axis.MinValue * axis.Resolution;
            max = min = axis.MaxValue * axis.Resolution;

            foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
            {
                (double minCat, double maxCat) =  category.CalculateStackedMinMax();

                // Only stacks whose minimum stays within the axis minimum, allowing drift, can
                // widen the lower side. The negative total label then reaches below the stack by
                // its height, including margin 2.
                if (!(minCat < axis.MinValue - c_clippingThreshold))
                {
                    double minbp = minCat * axis.Resolution;
                    double labelHeight = category.NegativeTotalChartLabel.CalculateTotalLabelHeight(2);
                    double negativetop = minbp - labelHeight;

                    top = Math.Min(top, minbp);
                    bottom = Math.Min(bottom, negativetop);
                }

                // Likewise for the upper side: the positive total label adds its height above the
                // stack maximum.
                if (!(maxCat > axis.MaxValue + c_clippingThreshold))
                {
                    double maxbp = maxCat * axis.Resolution;
                    double labelHeight = category.PositiveTotalChartLabel.CalculateTotalLabelHeight(2);
                    double postop = maxbp + labelHeight;

                    max = Math.Max(max, maxbp);
                    min = Math.Max(min, postop);
                }
            }

            foreach (IPlotAuxiliary auxiliary in vector.Auxiliaries)
            {
                // CAGR and value-jump auxiliaries can only raise the upper extent to their own top
                // spacing.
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

            // Each spacing is how far labels and auxiliaries reach past the farthest stack edge,
            // floored at 0. Example: axis minimum 0, a stack minimum 0 and a negative label 12
            // high give top 0, bottom -12 and bottom spacing 12.
            double bottomSpacing = Math.Max(0, top - bottom);
            double topSpacing = Math.Max(0, min - max);

            return new AuxiliarySpacing(bottomSpacing, topSpacing);
        }

        /// <summary>
        /// Calculates minimum and mmaximum values used in the vector (used for axis offsets)
        /// </summary>
        /// <param name="vector">Vector to be calculated</param>
        public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
        {
            // Each category's stack extremes are divided by its span, so every result is a share
            // of that category's full range, and the vector keeps the widest shares.
            double max = -1;
            double min = 1;

            foreach (Category category in vector.Categories)
            {
                (double minCat, double maxCat) =  category.CalculateStackedMinMax();

                // Example: a stack from -20 to 80 has span 100 and yields shares -0.2 and 0.8. A
                // span near zero instead widens the range to at least 0 through 1.
                double factor = maxCat - minCat;

                if (!factor.IsCloseTo(0.0))
                {
                    max = Math.Max(maxCat / factor, max);
                    min = Math.Min(minCat / factor, min);
                }
                else
                {
                    max = Math.Max(1, max);
                    min = Math.Min(0, min);
                }
            }

            return (min, max);
        }
    }
}
