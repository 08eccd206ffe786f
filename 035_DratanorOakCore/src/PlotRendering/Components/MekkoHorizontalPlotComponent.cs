/*
 * Lays out a stacked bar plot whose categories span left to right along the category axis and
 * whose values stack vertically. Arrange first stacks each category's values into clipped bar
 * rectangles and total labels, then merges bar map elements, axis-break visuals, series labels,
 * total-label placement, auxiliaries and auxiliary shapes into one arrange map, in that order. The
 * other public members answer sizing questions for the same vector: extra spacing above and below
 * for total labels and auxiliaries, an optional axis break, and the stacked min/max.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class MekkoHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal {

    /// <summary>
    /// Single shared instance; the private constructor prevents others, and the class keeps no
    /// per-call state.
    /// </summary>
    public static readonly MekkoHorizontalPlotComponent Instance = new MekkoHorizontalPlotComponent();
    private MekkoHorizontalPlotComponent() { }
    /// <summary>
    /// Tolerance for bound comparisons, so a bar or mark that lands on an edge only through
    /// floating-point rounding is neither clipped nor dropped.
    /// </summary>
    private const double c_clippingThreshold = 1.0e-6;

    /// <summary>
    /// Only categorical vectors get auxiliaries. For each cluster only the first auxiliary picks
    /// the component; an empty cluster (null) or an unknown type leaves the map as it is.
    /// </summary>
    private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints) {

        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector) { return arrangeMap; }

        foreach (var group in AuxiliaryModule.OrderAndClusterAuxiliaries(vector)) {
            var auxiliary = group.FirstOrDefault();

            arrangeMap = auxiliary switch {
                LevelDifferenceAuxiliary la => LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(la, plotPackage, vectorPackage, arrangeMap),
                ValueLineAuxiliary lau => ValueLineHorizontalComponent.Instance.Arrange(lau, plotPackage, vectorPackage, arrangeMap),
                StackedValueJumpAuxiliary svj => StackedValueJumpHorizontalComponent.Instance.Arrange(svj, plotPackage, vectorPackage, arrangeMap),
                _ => arrangeMap
            };
        }

        // Replaces the container's label map with the final map, so the points see the auxiliary
        // elements placed above.
        valuePoints.ApplyLabelMapChange((_) => arrangeMap);

        return arrangeMap;
    }

    /// <summary>
    /// Returns the package unchanged unless both the space and the vector have the expected
    /// horizontal types.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage) {

        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space) { return vectorPackage; }
        if (vectorPackage.PlotVector is not PlotVectorHorizontal vector) { return vectorPackage; }

        var bounds = space.Bounds;
        _ = plotPackage.Plot;
        var guides = new PlotGuides(bounds.Bottom, space.Origo.Y, bounds.Top, PlotCutAway.FromSpace(space));

        var originClipper = HorizontalOriginClipper.Create(guides, vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);

        var arrangeMap = vectorPackage.ArrangeMap;

        // Bars are computed first because every later step reads their rectangles and labels.
        var valuePoints = CalculateAllDataPoints(vector, space);
        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

        var axisBreaks = vector.GetAxisBreakVisuals();
        // Creates one map element per bar point across all series, each carrying the axis-break
        // visuals and the origin clipper.
        var mapElements = valuePoints.Series.SelectMany(s => s.Values.Select(bp => new StackedBarSeriesMapElement(bp, axisBreaks, ChartDirection.Horizontal, originClipper)));
        var axisBreakMap = AxisBreakModule.ArrangeAxisBreaks(mapElements, space, space.ValueAxis, ChartDirection.Horizontal, vector.GetVisuals());

        arrangeMap = arrangeMap.AddRange(mapElements);
        arrangeMap = arrangeMap.Merge(axisBreakMap);

        arrangeMap = arrangeMap.Merge(SeriesLabelModule.CreateHorizontalSeriesLabels(valuePoints, guides.Origin, axisBreaks));
        arrangeMap = FullSeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, space);
        // Runs after the full series labels are in the map, so total labels are moved with
        // Vector.Up against everything placed so far.
        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);

        // Auxiliaries come after all labels so their components arrange against the complete map.
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);
        arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);

        return vectorPackage with { ArrangeMap = arrangeMap };
    }

    /// <summary>
    /// Each category's cell runs from the axis position of its index to that of index + 1. A
    /// missing position becomes 0.0, and cells whose guides are invalid produce no points. The
    /// foreach cast expects every category to be a CategoryStacked.
    /// </summary>
    private static ValuePointContainerStacked<BarPoint> CalculateAllDataPoints(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space) {

        var categoryAxis = space.CategoryAxis;
        var valuePoints = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);

        foreach (CategoryStacked c in vector.Categories) {
            var categoryLeft = categoryAxis.GetPosition(c.Index).GetValueOrDefault();
            var categoryRight = categoryAxis.GetPosition(c.Index + 1).GetValueOrDefault();
            var cellGuides = new HorizontalCellGuides(categoryLeft, categoryRight, c.Margin);
            if (cellGuides.IsValid) {
                valuePoints = CalculatePointsForCategory(space, c, cellGuides, valuePoints);
            }
        }

        return valuePoints;
    }

    /// <summary>
    /// A null value counts as 0. Positive values stack from the positive mark and negative values
    /// from the negative mark. With PositiveMark 10 and value 5, the bar spans axis values 10 to
    /// 15, and top is the smaller pixel coordinate of the two. Pixel y grows toward Bounds.Bottom.
    /// </summary>
    private static (bool, double, double) CalculateDataPointLocation(ChartDataPoint dp, HorizontalCategoricalPlotSpace space, ValueStack stack) {
        var value = dp.DataPoint.GetValueOrDefault();
        var mark = value >= 0.0 ? stack.PositiveMark : stack.NegativeMark;

        var unclippedTop = space.ValueUnclippedPosition(mark);
        var unclippedBottom = space.ValueUnclippedPosition(mark + value);

        var top = Math.Min(unclippedTop, unclippedBottom);
        var height = Math.Max(unclippedTop, unclippedBottom) - top;
        var visible = true;

        var spaceBottom = space.Bounds.Bottom;
        var spaceTop = space.Bounds.Top;

        // The bar is cut at the bottom edge. For example, with top 90, height 20 and bottom 100,
        // height becomes 10 and the bar stays visible. With top 105, height becomes 0, top becomes
        // 100, and the bar is hidden.
        if (top + height > spaceBottom + c_clippingThreshold) {
            visible = top < spaceBottom;
            height = Math.Max(spaceBottom - top, 0.0);
            top = Math.Min(spaceBottom, top);
        }

        // Same cut at the top edge: only the part below spaceTop is kept, and the bar is visible
        // only if its end lies past spaceTop.
        if (top < spaceTop - c_clippingThreshold) {
            visible = top + height > spaceTop;
            height = Math.Max((top + height) - spaceTop, 0.0);
            top = spaceTop;
        }

        return (visible, top, height);
    }

    /// <summary>
    /// Each category gets a fresh stack, so totals never carry across categories. The category key
    /// comes from the first data point, or Empty if there are none. Only points with a bar style
    /// are placed.
    /// </summary>
    private static ValuePointContainerStacked<BarPoint> CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, CategoryStacked category, HorizontalCellGuides cellGuides, ValuePointContainerStacked<BarPoint> container) {
        var stack = new ValueStack();
        var categoryKey = category.DataPoints.FirstOrDefault()?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;

        foreach (ChartDataPoint dp in category.DataPoints) {
            if (dp.Style is BarPlotElementStyle s) {
                var (visible, top, height) = CalculateDataPointLocation(dp, space, stack);
                // A clipped-away bar keeps its rectangle but loses its label.
                var label = visible ? dp.Label : null;

                var value = dp.DataPoint.GetValueOrDefault();
                var width = StackedModule.GetWidth(s.Size, cellGuides.WidthSafe);
                // Centers the bar in the safe cell. For example, with LeftSafe 10, RightSafe 50
                // and width 20, left is 10 + (40 - 20) / 2 = 20.
                var left = cellGuides.LeftSafe + ((cellGuides.RightSafe - cellGuides.LeftSafe) - width) / 2.0;
                var rectangle = new Rectangle(left, top, width, height);
                var key = dp.TryGetSeriesKey();
                var point = new BarPoint(rectangle, s, label, dp.CategoryIndex, dp.SeriesIndex, categoryKey, key, value, dp.SeriesSyntaxNodePath);

                container.Add(point);

                // The location is computed before the push, so each bar starts at the running
                // total. A null value still yields a point, but it does not advance the stack.
                if (dp.DataPoint.HasValue) {
                    stack.Push(dp.DataPoint.Value);
                }
            }
        }

        var valueAxis = space.ValueAxis;
        
        // Total labels are placed only when their mark lies within the value axis range, within
        // the tolerance. A null result from the label factory adds nothing.
        if (category.NegativeTotalChartLabel is not null && stack.NegativeMark > valueAxis.MinValue - c_clippingThreshold && stack.NegativeMark < valueAxis.MaxValue + c_clippingThreshold) {
            var mapElement = StackedModule.CreateHorizontalTotalLabel(category.NegativeTotalChartLabel, stack.NegativeMark, space, cellGuides, category.Index, 2.0);

            if (mapElement is not null) {
                container.Add(mapElement);
            }
        }

        if (category.PositiveTotalChartLabel is not null && stack.PositiveMark < valueAxis.MaxValue + c_clippingThreshold && stack.PositiveMark > valueAxis.MinValue - c_clippingThreshold) {
            var mapElement = StackedModule.CreateHorizontalTotalLabel(category.PositiveTotalChartLabel, stack.PositiveMark, space, cellGuides, category.Index, 2.0);

            if (mapElement is not null) {
                container.Add(mapElement);
            }
        }

        return container;
    }

    /// <summary>
    /// a and c hold the lowest and highest bar extents in scaled units, and b and d extend them by
    /// total labels and auxiliaries. The returned spacing is how far labels reach beyond the bars.
    /// For example, with MaxValue 100 and Resolution 2, c = d = 200; a positive mark of 100 with a
    /// 12-unit label gives d = 212 and a top spacing of 12.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis) {
        var a = axis.MinValue * axis.Resolution;
        var b = axis.MinValue * axis.Resolution;
        var c = axis.MaxValue * axis.Resolution;
        var d = axis.MaxValue * axis.Resolution;

        foreach (CategoryStacked category in vector.Categories) {
            var (negativeMark, positiveMark) = PlotComponentResources.CalculateStackedMinMax(category);

            // Only marks within the axis range, within the tolerance, count, so off-axis stacks
            // add no spacing.
            if (negativeMark >= axis.MinValue - c_clippingThreshold) {
                var bottom = negativeMark * axis.Resolution;
                var totalHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel, 2.0);
                var totalTop = bottom - totalHeight;
                a = Math.Min(a, bottom);
                b = Math.Min(b, totalTop);
            }

            if (positiveMark <= axis.MaxValue + c_clippingThreshold) {
                var top = positiveMark * axis.Resolution;
                var totalHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel, 2.0);
                var totalTop = top + totalHeight;
                c = Math.Max(c, top);
                d = Math.Max(d, totalTop);
            }
        }

        foreach (IPlotAuxiliary auxiliary in vector.Auxiliaries) {
            switch (auxiliary) {
                case StackedCagrAuxiliary cagr:
                    var spacing = StackedCagrHorizontalComponent.Instance.CalculateSpacing(cagr, vector, axis);
                    d = Math.Max(d, spacing.Top);
                    break;
                case StackedValueJumpAuxiliary valueJump:
                    var vjSpacing = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(valueJump, vector, axis);
                    d = Math.Max(d, vjSpacing.Top);
                    break;
                case ValueLineAuxiliary valueLine:
                    ValueLineHorizontalComponent.Instance.CalculateSpacing(valueLine, vector, axis);
                    break;
            }
        }

        // Clamped at zero, because labels that stay inside the axis need no extra room.
        var bottomSpacing = Math.Max(0.0, a - b);
        var topSpacing = Math.Max(0.0, d - c);

        return new AuxiliarySpacing(bottomSpacing, topSpacing);
    }

    /// <summary>
    /// Only the first requested break is used, and First expects at least one to exist. Modes other
    /// than Legacy and Manual yield no break.
    /// </summary>
    public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue) {
        var requestedBreak = vector.AxisBreaks.First();
        switch (requestedBreak.State) {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, resolution, requestedBreak.AxisBreakKey);
            case AxisBreakMode.Manual:
                var minSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, requestedBreak, ChartDirection.Horizontal);
                return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<CategoryStacked>().ToImmutableArray(), requestedBreak, resolution, minSize, dataMinValue, dataMaxValue);
            default:
                return null;
        }
    }

    /// <summary>
    /// A legacy break applies only when every non-null value is positive. It cuts from 0 up to the
    /// smallest value once that value, scaled, exceeds 25 units. For example, a minimum of 30 at
    /// resolution 1 gives a break from 0 to 30 with size 25. With no values, the minimum is 0 and
    /// no break is made.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, double resolution, AxisBreakKey key) {
        var maxSize = 25;
        if (!vector.Categories.SelectMany(c => c.DataPoints).Select(x => x.DataPoint).ExceptNulls().All(x => x > 0)) {
            return null;
        }
        var minValue = vector.Categories.SelectMany(c => c.DataPoints).Select(x => x.DataPoint).ExceptNulls().DefaultIfEmpty(0.0).Min();
        if (minValue * resolution > maxSize) {
            return new AxisBreak(key, 0.0, minValue, maxSize);
        }
        return null;
    }

    /// <summary>
    /// Uses the same stacked min/max helper that the spacing calculation applies per category.
    /// </summary>
    public (double, double) CalculateMinMax(ICategoricalPlotVector vector) {
        return PlotComponentResources.CalculateStackedMinMax(vector);
    }
}
