/*
 * Lays out a horizontal stacked area chart for one plot vector, and reports its value range and
 * the extra vertical room its total labels need. Arrange runs a local Execute once per category
 * streak, or once over all categories when the category axis is not a CategoryAxis. Each run
 * stacks the values of every category into points and builds the area series from them. It then
 * adds the area, markers, series labels, full-series labels and axis clipping marks, pushes total
 * labels, and arranges auxiliaries. Each step returns the map that the next step receives. The
 * shared Instance holds no fields, so one object serves every call.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    ///     Responsible for what relates to stacked area plot vectors.
    /// </summary>
    public sealed class AreaStackedHorizontalPlotComponent : IPlotVectorComponent, IPlotValueProvider, IAuxiliaryProviderHorizontal
    {
        /// <summary>
        /// Tolerance used when comparing stacked totals with the axis limits, so a total equal to a
        /// limit within floating-point error still counts as inside the axis.
        /// </summary>
        private const double c_clippingThreshold = 0.000001d;

        /// <summary>
        ///     The distance between the clipped position on the top side of the chart and the
        ///     bottom of the positive total label.
        /// </summary>
        private const double c_totalLabelMargin = 2;

        /// <summary>
        ///     Provides access to <see cref="AreaStackedHorizontalPlotComponent" />.
        /// </summary>
        public static readonly AreaStackedHorizontalPlotComponent Instance = new AreaStackedHorizontalPlotComponent();

        /// <summary>
        /// Private, so callers go through Instance.
        /// </summary>
        private AreaStackedHorizontalPlotComponent()
        {

        }

        /// <summary>
        ///     Processes all auxiliaries attached to the vector components and adds the relevant mappings to the
        ///     <see cref="ArrangeMap" />.
        /// </summary>
        private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<AreaPoint> valuePoints)
        {
            // Auxiliaries only exist on categorical vectors; any other vector leaves the map
            // unchanged.
            if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
            {
                return arrangeMap;
            }

            // Each cluster's result becomes the input to the next cluster, so the order returned
            // by OrderAndClusterAuxiliaries decides which elements a later auxiliary is arranged
            // against.
            foreach (var aux in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
            {
                var first = aux.FirstOrDefault();
                IPlotArrangeMap map;
                // A cluster with more than one member is only arranged when its first item is a
                // value jump; any other multi-item cluster passes the map through untouched.
                if (aux.Skip(1).Any())
                {
                    if (first is StackedValueJumpAuxiliary)
                    {
                        map = StackedValueJumpHorizontalComponent.Instance.ArrangeCluster(aux, plotPackage, vectorPackage, arrangeMap);
                    }
                    else
                    {
                        map = arrangeMap;
                    }
                }
                else
                {
                    // A single auxiliary is dispatched by its type. The level difference component
                    // is built from this run's valuePoints, and unknown types leave the map as it
                    // is.
                    map = first switch
                    {
                        StackedValueJumpAuxiliary jump
                            => StackedValueJumpHorizontalComponent.Instance.Arrange(jump, plotPackage, vectorPackage, arrangeMap),
                        LevelDifferenceAuxiliary levelDifference
                            => LevelDifferenceHorizontalComponent.FromAreaPoint(valuePoints).Arrange(levelDifference, plotPackage, vectorPackage, arrangeMap),
                        StackedCagrAuxiliary cagr
                            => AreaCagrHorizontalComponent.Instance.Arrange(cagr, plotPackage, vectorPackage, arrangeMap),
                        ValueLineAuxiliary valueLine
                            => ValueLineHorizontalComponent.Instance.Arrange(valueLine, plotPackage, vectorPackage, arrangeMap),
                        _ => arrangeMap
                    };
                }

                arrangeMap = map;
            }

            return arrangeMap;
        }

        /// <summary>
        ///     Calculates the <see cref="AreaPoint" />s of the given <paramref name="vector" />.
        /// </summary>
        /// <param name="vector">The vector to plot.</param>
        /// <param name="space">The plot space the vector belongs to.</param>
        /// <param name="info">The matrix info provider associated with the vector's worksheet.</param>
        private static (ValuePointContainerStacked<AreaPoint> valuePoints, ClippingTracker clippingTracker) CalculateAllDataPoints(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space, CategoryStreak? streak, IMatrixInfoProvider info)
        {
            // Points are ordered by their X position.
            var valuePoints = new ValuePointContainerStacked<AreaPoint>(ValuePointOrderingMode.PositionX);
            // Cast throws if any category is not a CategoryStacked.
            var categories = vector.Categories.Cast<CategoryStacked>().ToArray();
            var clippingTracker = new ClippingTracker();
            var dataPointPositions = GetDataPointPositionsByCategory(categories, streak);

            foreach (var category in dataPointPositions)
            {
                // A category may span several columns: with Index 3 and ChartDirectionSpan 2, left
                // comes from column 3 and right from column 4.
                var columnIndex = category.Index;
                var left = info.GetColumnLeft(columnIndex);
                var right = info.GetColumnRight(columnIndex + category.ChartDirectionSpan - 1);
                var cellGuides = new HorizontalCellGuides(left, right, category.Margin);

                // Categories whose cell guides are not valid produce no points at all.
                if (!cellGuides.IsValid)
                {
                    continue;
                }

                // A null position means the category has no place on the category axis, so it is
                // skipped.
                var categoryPosition = space.CategoryAxis.GetUnclippedPosition(columnIndex);
                if (categoryPosition == null)
                {
                    continue;
                }

                // The first column anchors its total label on the left, and the column whose index
                // plus one equals the number of categories in this run anchors it on the right.
                // For example, with five categories and no streak, index 4 gets Right. All other
                // columns are centered.
                var totalLabelAnchor = HorizontalAnchorPoint.Center;
                if (columnIndex == 0)
                {
                    totalLabelAnchor = HorizontalAnchorPoint.Left;
                }
                else if (columnIndex + 1 == dataPointPositions.Length)
                {
                    totalLabelAnchor = HorizontalAnchorPoint.Right;
                }

                CalculatePointsForCategory(space, categoryPosition, category, valuePoints, totalLabelAnchor, clippingTracker);
            }

            return (valuePoints, clippingTracker);
        }

        /// <summary>
        ///     Calculates the <see cref="AreaPoint" />s of the given <paramref name="category" />.
        /// </summary>
        /// <param name="space">The plot space that <paramref name="category" /> exists in.</param>
        /// <param name="category">The category to calculate <see cref="AreaPoint" />s for.</param>
        /// <param name="container">
        ///     A container that <see cref="AreaPoint" />s must be added to immediately after they have been
        ///     calculated.
        /// </param>
        /// <param name="totalLabelAnchor">
        ///     Determines the anchor point of the total label in relation to
        ///     <paramref name="categoryPosition"/>.
        /// </param>
        private static void CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, ClippedPosition categoryPosition, CategoryStacked category, ValuePointContainerStacked<AreaPoint> container,
            HorizontalAnchorPoint totalLabelAnchor, ClippingTracker clippingTracker)
        {
            // An empty category adds nothing, not even a baseline point or total label.
            if (category.DataPoints.IsEmpty())
            {
                return;
            }

            // stack.Mark is the running total; every point is drawn at Mark plus its own value,
            // and then that value is pushed.
            var stack = new SingleValueStack();
            var (zeroLine, zeroClipping) = space.ValueClippedPosition(stack.Mark);

            // The baseline point is transparent, has no marker or label, carries series index -1
            // and value 0, and is added before the category's real points.
            var zeroStyle = new AreaPlotElementStyle(Colors.Transparent, MarkerKind.None, Colors.Transparent, 0u, 0u);
            var zeroPoint = new AreaPoint(new Point(categoryPosition.Position, zeroLine), zeroStyle, null, zeroClipping, categoryPosition.ClippingLocation, category.Index, -1, -1, category.DataPoints[0].SeriesSyntaxNodePath, 0d);
            if (zeroClipping != ClippingLocation.None)
            {
                clippingTracker.RegisterClipping(zeroClipping);
            }
            container.Add(zeroPoint);

            var index = 0;
            foreach (var dataPoint in category.DataPoints)
            {
                // Points whose style is not an area style are skipped entirely. They add nothing
                // to the stack and do not advance index, so index counts only area points.
                if (dataPoint.Style is AreaPlotElementStyle style)
                {
                    // A missing value is taken as its default, so it adds nothing to the stack but
                    // still yields a point.
                    var value = dataPoint.DataPoint.GetValueOrDefault();
                    // Visibility is judged from the base mark before this value is pushed.
                    var labelIsVisible = SeriesLabelModule.LabelIsVisible(value, stack.Mark, space.ValueAxis, dataPoint.CategoryIndex, space.CategoryAxis);
                    // Position and clipping both use the stacked sum. With Mark 10 and value 5,
                    // the point sits at 15, and the push moves Mark to 15 for the next series.
                    var position = space.ValueUnclippedPosition(stack.Mark + value);
                    var clipping = ValueAxisExtensions.CalculateClippingLocation(space.ValueAxis, stack.Mark + value);
                    if (clipping != ClippingLocation.None)
                    {
                        clippingTracker.RegisterClipping(clipping);
                    }
                    var label = labelIsVisible ? dataPoint.Label : null;
                    var point = new AreaPoint(new Point(categoryPosition.Position, position), style, label, clipping, categoryPosition.ClippingLocation, dataPoint.CategoryIndex, dataPoint.SeriesIndex, index, dataPoint.SeriesSyntaxNodePath, value);
                    container.Add(point);
                    stack.Push(dataPoint.DataPoint.GetValueOrDefault());
                    index++;
                }
            }

            var valueAxis = space.ValueAxis;
            // The total label is placed only when the final stack top lies within the axis range,
            // allowing for the threshold. On a continuous category axis, the category must also be
            // in bounds.
            if (category.PositiveTotalChartLabel != null &&
                stack.Mark < valueAxis.MaxValue + c_clippingThreshold &&
                stack.Mark > valueAxis.MinValue - c_clippingThreshold &&
                category.PositiveTotalChartLabel is { } totalLabel &&
                (space.CategoryAxis is not IContinuousCategoryAxis cca || cca.CategoryIsInBounds(category.Index)))
            {
                var size = totalLabel.Size;
                var y = space.ValueUnclippedPosition(stack.Mark);
                // The label's bottom sits c_totalLabelMargin above the stack top. With y 100 and
                // height 12, top is 86 and the label spans 86 to 98.
                var top = y - size.Height - c_totalLabelMargin;

                // Centered labels straddle the category position, right-anchored labels end at it,
                // and left-anchored ones start at it. For example, width 40 at position 200 gives
                // x 180 when centered and 160 when right-anchored.
                var x = totalLabelAnchor switch
                {
                    HorizontalAnchorPoint.Center => categoryPosition.Position - (size.Width / 2d),
                    HorizontalAnchorPoint.Right => categoryPosition.Position - size.Width,
                    _ => categoryPosition.Position
                };

                var innerBounds = new Rectangle(x, top, size.Width, size.Height);
                LabelMapElement labels;
                // Manual relative placement shifts the bounds by the stored offset. It also
                // records an anchoring from the stack top at the category position to the moved
                // bounds.
                if (totalLabel.LabelPlacement is LabelPlacementManualRelative relative)
                {
                    innerBounds = innerBounds.Offset(relative.Offset);
                    var anchoring = LabelAnchoring.Create(new Point(categoryPosition.Position, y), innerBounds);
                    labels = LabelMapElement.Create(totalLabel, innerBounds)
                        .WithAnchoring(anchoring);
                }
                else
                {
                    labels = LabelMapElement.Create(totalLabel, innerBounds);
                }

                // The total label goes into the point container, so it reaches the map when
                // Arrange merges valuePoints.ArrangeMap.
                container.Add(labels);
            }
        }

        /// <summary>
        ///     Adds map elements for each point which has a marker, so long as they are relevant to map.
        /// </summary>
        private static IPlotArrangeMap CreateMarkers(IPlotArrangeMap arrangeMap, ValuePointContainerStacked<AreaPoint> valuePoints)
        {
            // The first series is skipped. The per-category baseline points carry series index -1
            // and have no marker in any case.
            foreach (var series in valuePoints.Series.Skip(1))
            {
                foreach (var point in series.Values)
                {
                    // Points clipped on the value axis get no marker.
                    if (point.ValueClipping != ClippingLocation.None)
                    {
                        continue;
                    }

                    if (point.Style.MarkerKind != MarkerKind.None)
                    {
                        arrangeMap = arrangeMap.Add(new AreaMarkerMapElement(point.Location, point.Style, point.NodeKey));
                    }
                }
            }

            return arrangeMap;
        }

        /// <summary>
        ///     Returns the categories covered by the given <paramref name="streak" />, or all categories when no
        ///     streak is given.
        /// </summary>
        private static CategoryStacked[] GetDataPointPositionsByCategory(CategoryStacked[] categories, CategoryStreak? streak)
        {
            // Without a streak the same array is returned, not a copy.
            if (streak == null)
            {
                return categories;
            }

            // The streak's range must lie within the categories array, or indexing throws.
            return Enumerable.Range(streak.StartCategoryIndex, streak.CategoryCount)
                .Select(x => categories[x])
                .ToArray();
        }

        /// <summary>
        /// Pairs segment lists with series by position (Zip stops at the shorter one), drops pairs
        /// with no segments or no label, and places each label. Labels are then added in order of
        /// descending Y. Each non-manual label is first moved upward clear of label elements
        /// already in the map, including labels placed earlier in this same pass.
        /// </summary>
        private static IPlotArrangeMap LayoutFullSeriesLabels(IPlotArrangeMap map, ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments, ICategoricalPlotVector vector, HorizontalCategoricalPlotSpace space, AreaPlotMapElement areaElement)
        {
            return seriesSegments
                .Zip(vector.Series, (a, b) => (a, b.Label))
                .Where(x => x.a.Any() && x.Label != null)
                .Select(x => (x.a, x.Label))
                .Select(x => AreaModule.PlaceFullSeriesLabelHorizontal(x.a, x.Label, space, areaElement))
                .OrderByDescending(label => label.Bounds.Y)
                .Aggregate(map, (a, label) =>
                {
                    if (!label.IsManual)
                    {
                        label = label.Offset(CollisionModule.OffsetToAvoidCollisions(a, Vector.Up, x => x is LabelMapElement, label.Bounds));
                    }

                    return a.Add(label);
                });
        }

        /// <inheritdoc />
        public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
        {
            // Any other space or vector type returns the package unchanged.
            var space = vectorPackage.Space as HorizontalCategoricalPlotSpace;
            if (space == null)
            {
                return vectorPackage;
            }

            var vector = vectorPackage.PlotVector as PlotVectorHorizontal;
            if (vector == null)
            {
                return vectorPackage;
            }

            // Guides are built from the space's bottom, origin Y and top, plus the cut-away
            // derived from the space.
            var plotGuides = new PlotGuides(space.Bounds.Bottom, space.Origo.Y, space.Bounds.Top, PlotCutAway.FromSpace(space));

            var originThickness = AxisModule.GetOriginThickness(plotGuides, vector.CategoryAxis, vector.OrigoLine);

            // Uses the vector, space, guides and origin thickness computed once above; only the
            // streak changes between runs.
            IPlotArrangeMap Execute(IPlotArrangeMap arrangeMap, CategoryStreak? streak)
            {
                var (valuePoints, clippingTracker) = CalculateAllDataPoints(vector, space, streak, plotPackage.Info);
                var series = AreaModule.CreateSeries(valuePoints, space, originThickness, ChartDirection.Horizontal);
                var areaElement = new AreaPlotMapElement(series, valuePoints, space.Bounds, plotGuides);

                arrangeMap = arrangeMap.Add(areaElement);
                // Markers are added after the area element they sit on.
                arrangeMap = CreateMarkers(arrangeMap, valuePoints);

                var labels = SeriesLabelModule.CreateHorizontalAreaSeriesLabels(valuePoints, vector.GetAxisBreakVisuals(), plotPackage.Info);
                arrangeMap = arrangeMap.Merge(labels);
                // This merge brings in the total labels that CalculatePointsForCategory stored in
                // the container.
                arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

                arrangeMap = LayoutFullSeriesLabels(arrangeMap, series, vector, space, areaElement);
                arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(clippingTracker, space.Bounds));

                // Total labels are pushed upward only after every other label and the clipping
                // marks are in the map.
                arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

                // Auxiliaries come last, so they are arranged against everything this run has
                // added.
                arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

                return arrangeMap;
            }

            var arrangeMap = vectorPackage.ArrangeMap;
            // On a CategoryAxis, each streak gets its own area element and labels, all added to
            // the same map.
            if (space.CategoryAxis is CategoryAxis ca)
            {
                foreach (var streak in ca.Streaks.CategoryStreaks)
                {
                    arrangeMap = Execute(arrangeMap, streak);
                }
            }
            else
            {
                arrangeMap = Execute(arrangeMap, null);
            }

            // Only the map is replaced in the returned package.
            return vectorPackage with { ArrangeMap = arrangeMap };
        }

        /// <inheritdoc />
        public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
        {
            // Values are turned into pixels by multiplying by Resolution. Both the data extent and
            // the label limit start at the axis minimum.
            double min, axisClippingLimitLow;
            min = axisClippingLimitLow = axis.MinValue * axis.Resolution;

            double max, axisClippingLimitHigh;
            max = axisClippingLimitHigh = axis.MaxValue * axis.Resolution;

            foreach (var category in vector.Categories.Cast<CategoryStacked>())
            {
                var (negative, positive) = PlotComponentResources.CalculateStackedMinMax(category);

                // Only totals not below the axis minimum reserve room for a negative total label.
                // With resolution 2, a negative total of -10 gives -20, and a label height of 14
                // gives a bottom of -34.
                if (!(negative < axis.MinValue - c_clippingThreshold))
                {
                    var negativePixelY = negative * axis.Resolution;
                    var totalHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel, c_totalLabelMargin);
                    var totalLabelBottom = negativePixelY - totalHeight;

                    min = Math.Min(min, negativePixelY);
                    axisClippingLimitLow = Math.Min(axisClippingLimitLow, totalLabelBottom);
                }

                // Likewise, only totals not above the axis maximum reserve room above them for the
                // positive total label.
                if (!(positive > axis.MaxValue + c_clippingThreshold))
                {
                    var positivePixelY = positive * axis.Resolution;
                    var totalHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel, c_totalLabelMargin);
                    var totalLabelTop = positivePixelY + totalHeight;

                    max = Math.Max(max, positivePixelY);
                    axisClippingLimitHigh = Math.Max(axisClippingLimitHigh, totalLabelTop);
                }
            }

            // Each side is the distance the labels reach past the data, clamped at zero. With min
            // -20 and a low limit of -34, the first value is 14. The first value comes from the
            // low side and the second from the high side.
            var top = Math.Max(0, min - axisClippingLimitLow);
            var bottom = Math.Max(0, axisClippingLimitHigh - max);
            return new AuxiliarySpacing(top, bottom);
        }

        /// <inheritdoc />
        public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
        {
            // Delegates to the shared stacked min/max calculation over all categories.
            return PlotComponentResources.CalculateStackedMinMax(vector);
        }
    }
}
