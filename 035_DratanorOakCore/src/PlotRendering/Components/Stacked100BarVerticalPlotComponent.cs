/*
 * Lays out a vertical 100%-stacked bar chart, where each category's values are divided by the sum
 * of their absolute values, so segments are fractions of that category's total. Arrange is the
 * entry point. It computes bar rectangles and total labels for each category's row band, wraps
 * them as map elements, then layers axis breaks, axis clipping, series labels, pushed total labels
 * and auxiliaries onto one arrange map in a fixed order. CalculateMinMax and
 * CalculateAuxiliaryWidth apply the same normalization to the value-axis range and to the side
 * space that labels need, while CalculateAxisBreak resolves only manually set breaks.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using static System.Math;
using static Dratanor.Library.Extensions.DoubleExtensions;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// The class keeps no instance fields, so the single shared Instance can serve every vector.
/// </summary>
public sealed class Stacked100BarVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
{
    public static readonly Stacked100BarVerticalPlotComponent Instance = new();
    /// <summary>
    /// This is the tolerance for range checks: a total that lies within 1e-6 outside the axis
    /// minimum or maximum still counts as inside.
    /// </summary>
    private const double c_clippingThreshold = 1e-06;

    private Stacked100BarVerticalPlotComponent()
    {
    }

    /// <summary>
    /// Auxiliaries are arranged group by group in the order AuxiliaryModule yields, and each call
    /// receives the map returned by the previous one; a vector that isn't categorical gets the map
    /// back unchanged.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(
        IPlotArrangeMap arrangeMap,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage,
        ValuePointContainerStacked<BarPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
        {
            return arrangeMap;
        }

        foreach (IEnumerable<IPlotAuxiliary> auxiliaryGroup in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
        {
            // The first auxiliary decides the arranging component for its whole group; an empty
            // group gives null, which falls to the default arm and leaves the map as it was.
            IPlotAuxiliary representativeAuxiliary = auxiliaryGroup.FirstOrDefault();
            arrangeMap = representativeAuxiliary switch
            {
                StackedCagrAuxiliary cagr => StackedCagrVerticalComponent.Instance
                    .Arrange(cagr, plotPackage, vectorPackage, arrangeMap),
                StackedValueJumpAuxiliary jump => StackedValueJumpVerticalComponent.Instance
                    .Arrange(jump, plotPackage, vectorPackage, arrangeMap),
                LevelDifferenceAuxiliary auxiliary => LevelDifferenceVerticalComponent
                    .FromBarPoint(valuePoints).Arrange(auxiliary, plotPackage, vectorPackage, arrangeMap),
                ValueLineAuxiliary valueLine => ValueLineVerticalComponent.Instance
                    .Arrange(valueLine, plotPackage, vectorPackage, arrangeMap),
                ConnectorAuxiliary connector => ConnectorVerticalComponent.Instance
                    .Arrange(connector, vectorPackage, valuePoints, arrangeMap),
                _ => arrangeMap
            };
        }

        return arrangeMap;
    }

    /// <summary>
    /// Each category covers ChartDirectionSpan consecutive matrix rows starting at its Index, and
    /// its bars are placed inside that band.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint> Container, ClippingTracker Clipper)
        CalculateAllDataPoints(
        VerticalCategoricalPlotSpace space,
        PlotVectorVertical vector,
        IMatrixInfoProvider info)
    {
        ValuePointContainerStacked<BarPoint> container = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
        ClippingTracker clipper = new ClippingTracker();

        // Cast requires every category to be a CategoryStacked100, and any other type throws
        // InvalidCastException during enumeration.
        foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
        {
            int startRow = category.Index;
            int rowSpan = category.ChartDirectionSpan;
            double rowTop = info.GetRowTop(startRow);
            // For example, a category at row 3 spanning two rows of heights 20 and 25 gets a band
            // 45 high, starting at row 3's top.
            double innerCategoryHeight = Enumerable.Range(startRow, rowSpan).Sum(x => info.GetRowHeight(x));
            double rowBottom = rowTop + innerCategoryHeight;

            VerticalCellGuides cellGuides = new VerticalCellGuides(rowTop, rowBottom, category.Margin);

            // Categories whose guides are not valid add no bars and no total labels.
            if (cellGuides.IsValid)
            {
                (container, clipper) = CalculatePointsForCategory(space, category, container, cellGuides, clipper);
            }
        }

        return (container, clipper);
    }

    /// <summary>
    /// Segments are placed left to right through a shared ValueStack, and the stack's final marks
    /// then decide where the negative and positive total labels go.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint> Container, ClippingTracker ClippingTracker)
        CalculatePointsForCategory(
        VerticalCategoricalPlotSpace space,
        CategoryStacked100 category,
        ValuePointContainerStacked<BarPoint> container,
        VerticalCellGuides cellGuides,
        ClippingTracker clippingTracker)
    {
        // Missing values count as 0, and negative values count by magnitude, so 30, -10 and 60
        // give a sum of 100.
        double sum = category.DataPoints.Sum(x => Abs(x.DataPoint.GetValueOrDefault()));
        ValueStack valueStack = new ValueStack();

        // The dimension key comes from the first data point and is shared by every bar of the
        // category; a category with no points uses StructureDimensionKey.Empty.
        StructureDimensionKey dimensionKey = category.DataPoints.FirstOrDefault()?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;

        foreach (ChartDataPoint chartDataPoint in category.DataPoints)
        {
            // Points without a value or without a bar style are neither drawn nor pushed, so they
            // don't move the stack.
            if (chartDataPoint.DataPoint.HasValue && chartDataPoint.Style is BarPlotElementStyle style)
            {
                (bool Success, double left, double width) =
                    Stacked100Module.CalculateDataPointLocation(chartDataPoint, sum, valueStack, space, clippingTracker);

                if (Success)
                {
                    double height = StackedModule.GetHeight(style.Size, cellGuides);
                    // The bar is centred in the safe area: with TopSafe 10, BottomSafe 50 and
                    // height 20, padding is 10 and the bar's top is 20.
                    double padding = (cellGuides.BottomSafe - cellGuides.TopSafe - height) / 2;
                    double top = cellGuides.TopSafe + padding;
                    Rectangle shape = new Rectangle(left, top, width, height);
                    SeriesKey key = chartDataPoint.TryGetSeriesKey();

                    BarPoint barPoint = new BarPoint(shape, style, chartDataPoint.Label, chartDataPoint.CategoryIndex,
                        chartDataPoint.SeriesIndex, dimensionKey, key, chartDataPoint.DataPoint.Value,
                        chartDataPoint.SeriesSyntaxNodePath);

                    container.Add(barPoint);

                    if (chartDataPoint.DataPoint.HasValue)
                    {
                        // Each placed value is pushed after its rectangle is built, so the next
                        // segment starts where this one ended. A segment that fails placement is
                        // pushed below, so it still moves the stack.
                        valueStack.Push(chartDataPoint.DataPoint.Value);
                    }
                }
                else
                {
                    valueStack.Push(chartDataPoint.DataPoint.Value);
                }
            }
        }

        double min = space.ValueAxis.MinValue;
        double max = space.ValueAxis.MaxValue;

        // When sum is zero the division gives NaN or an infinity, and both range checks then fail,
        // so no total label is created.
        double negative = (valueStack.NegativeMark / sum);
        if (category.NegativeTotalChartLabel is { } negativeTotal &&
            negative > min - c_clippingThreshold &&
            negative < max + c_clippingThreshold)
        {
            LabelMapElement? label = StackedModule.CreateVerticalTotalLabel(negativeTotal, negative,
                space, cellGuides, category.Index, 2);

            if (label != null)
            {
                container.Add(label);
            }
        }

        // For example, a positive mark of 90 over a sum of 100 places the positive total at 0.9 on
        // the value axis, provided that lies within the axis range.
        double positive = (valueStack.PositiveMark / sum);
        if (category.PositiveTotalChartLabel is { } positiveTotal &&
            positive < max + c_clippingThreshold &&
            positive > min - c_clippingThreshold)
        {
            LabelMapElement? label = StackedModule.CreateVerticalTotalLabel(positiveTotal, positive,
                space, cellGuides, category.Index, 2);

            if (label != null)
            {
                container.Add(label);
            }
        }

        return (container, clippingTracker);
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // If the space or the vector is not the vertical categorical kind, the package is returned
        // untouched.
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace space) return vectorPackage;

        if (vectorPackage.PlotVector is not PlotVectorVertical plotVector) return vectorPackage;

        PlotGuides guides = new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space));

        VerticalOriginClipper clipper = VerticalOriginClipper.Create(guides, plotVector.CategoryAxis,
            plotVector.OrigoLine, plotVector.AxisBreakColor);

        // The clipping tracker filled here while placing points is consumed later by
        // ArrangeAxisClipping.
        var (container, clippingTracker) = CalculateAllDataPoints(space, plotVector, plotPackage.Info);
        var axisBreaks = plotVector.GetAxisBreakVisuals();

        IPlotArrangeMap map = vectorPackage.ArrangeMap;
        map = map.Merge(container.ArrangeMap);

        // Each bar point of each series becomes a map element that carries the axis-break visuals
        // and the origin clipper used when it is drawn.
        var bars = container.Series.SelectMany(s => s.Values.Select(bp => new StackedBarSeriesMapElement(bp, axisBreaks, ChartDirection.Vertical, clipper)));
        map = map.AddRange(bars);

        // Arrange axis breaks using the declarative module
        IPlotArrangeMap axisBreakMap = AxisBreakModule.ArrangeAxisBreaks(bars, space, space.ValueAxis, ChartDirection.Vertical, plotVector.GetVisuals());
        map = map.Merge(axisBreakMap);

        map = plotVector.ArrangeAxisClipping(map, clippingTracker, space.Bounds);

        // Create and merge series label mappings
        IPlotArrangeMap seriesLabelMap =
            SeriesLabelModule.CreateVerticalSeriesLabels(container, guides.Origin, axisBreaks);
        map = map.Merge(seriesLabelMap);

        // Full-series labels
        map = FullSeriesLabelModule.CreateFullSeriesLabels(map, container, plotVector, space);

        // Total labels are pushed rightward after every series label is in the map, and the
        // auxiliaries arranged next receive the map with the labels already moved.
        map = SeriesLabelModule.PushTotalLabels(map, Vector.Right);

        map = ArrangeAuxiliaries(map, plotPackage, vectorPackage, container);
        map = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(map, vectorPackage);

        return vectorPackage with
        {
            ArrangeMap = map
        };
    }

    /// <summary>
    /// This returns the extra width needed to the left and right of the bars' extents for total
    /// labels and for CAGR and value-jump auxiliaries, and it never returns a negative width.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
    {
        double minLabel;
        double minVector;
        double maxLabel;
        double maxVector;

        {
            // Both the bar extent and the label extent start at the axis ends in pixels, so a
            // label inside the axis range adds no spacing.
            double margin = axis.MinValue * axis.Resolution;
            minVector = minLabel = margin;

            margin = axis.MaxValue * axis.Resolution;
            maxVector = maxLabel = margin;
        }

        foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
        {
            (double rawMin, double rawMax) = PlotComponentResources.CalculateStackedMinMax(category);
            double span = rawMax - rawMin;
            (double min, double max) = span.IsCloseTo(0) ? (0d, 1d) : (rawMin / span, rawMax / span);

            // A negative end that lies beyond the axis minimum is clipped, so its label is left
            // out of the spacing.
            if (!(min < axis.MinValue - c_clippingThreshold))
            {
                double x = min * axis.Resolution;
                double additional = LabelRenderingResource.CalculateTotalLabelWidth(category.NegativeTotalChartLabel);

                double labelX = x - additional;

                minVector = Min(minVector, x);
                minLabel = Min(minLabel, labelX);
            }

            if (!(max > axis.MaxValue + c_clippingThreshold))
            {
                double x = max * axis.Resolution;
                double additional = LabelRenderingResource.CalculateTotalLabelWidth(category.PositiveTotalChartLabel);
                double labelX = x + additional;

                maxVector = Max(maxVector, x);
                maxLabel = Max(maxLabel, labelX);
            }
        }

        // Only CAGR and value-jump auxiliaries are measured, and only their right side widens the
        // spacing.
        foreach (var item in vector.Auxiliaries)
        {
            if (item is StackedCagrAuxiliary cagr)
            {
                var spacing = StackedCagrVerticalComponent.Instance.MeasureSpacing(cagr, vector, axis);
                maxLabel = Max(maxLabel, spacing.Right);
            }
            else if (item is StackedValueJumpAuxiliary jump)
            {
                var spacing = StackedValueJumpVerticalComponent.Instance.MeasureSpacing(jump, vector, axis);
                maxLabel = Max(maxLabel, spacing.Right);
            }
        }

        // For example, with resolution 400 and min -0.25, the bar ends at -100; a 30-wide negative
        // label reaches -130, giving a left spacing of 30.
        double left = Max(0, minVector - minLabel);
        double right = Max(0, maxLabel - maxVector);

        return new AuxiliarySpacing(left, right);
    }

    public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        // First throws InvalidOperationException if the vector has no axis breaks, and only the
        // first break is considered.
        ModableAxisBreak axisBreak = vector.AxisBreaks.First();

        // Any state other than Manual yields no axis break.
        if (axisBreak.State == AxisBreakMode.Manual)
        {
            double minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, axisBreak, ChartDirection.Vertical);
            return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<CategoryStacked100>().ToImmutableArray(), axisBreak, resolution, minimumSize, dataMinValue, dataMaxValue);
        }
        return null;
    }

    /// <summary>
    /// This returns the union, across categories, of each category's stacked min and max divided by
    /// its span, so every category occupies a range one unit wide.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        // The start values are inverted so that the first category sets both bounds; with no
        // categories the result stays (1, -1).
        double max = -1;
        double min = 1;

        foreach (Category category in vector.Categories)
        {
            (double minimum, double maximum) = PlotComponentResources.CalculateStackedMinMax(category);
            double absolute = maximum - minimum;

            // A stacked min of -20 and max of 60 span 80 and give -0.25 and 0.75.
            if (!absolute.IsCloseTo(0))
            {
                max = Max(maximum / absolute, max);
                min = Min(minimum / absolute, min);
            }
            else
            {
                // A category whose span is close to zero contributes the default range 0 to 1,
                // which avoids dividing by zero.
                max = Max(1, max);
                min = Min(0, min);
            }
        }

        return (min, max);
    }
}
