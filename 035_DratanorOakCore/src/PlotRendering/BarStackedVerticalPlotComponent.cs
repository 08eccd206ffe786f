/*
 * Lays out a stacked bar chart in which each category's axis cell supplies a vertical band and the
 * data values run along the horizontal axis. Arrange is the entry point. It computes every bar
 * rectangle category by category, stacking positive and negative values separately. It then wraps
 * the bars as map elements and adds axis breaks, series labels, clipping indicators, pushed total
 * labels and auxiliaries to the arrange map in that order. A ClippingTracker is filled during
 * point calculation and consumed later to draw axis clipping marks. The other public methods
 * answer layout questions: extra horizontal space for labels and auxiliaries, the axis break to
 * use, and the stacked value range.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Holds no per-instance state (only constants), so one shared Instance serves every vector.
/// </summary>
public sealed class BarStackedVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, 
    IPlotValueProvider, IAxisBreakProviderVertical
{
    public static readonly BarStackedVerticalPlotComponent Instance = new();

    /// <summary>
    /// Private so the shared Instance is the only object of this type.
    /// </summary>
    private BarStackedVerticalPlotComponent()
    {
    }

    /// <summary>
    /// Returns the map unchanged for non-categorical vectors. Clusters with two or more members are
    /// handled only when they start with a StackedValueJumpAuxiliary. Single auxiliaries are
    /// dispatched by their concrete type, and any type not matched leaves the map untouched.
    /// </summary>
    private IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
    {
        if (vectorPackage.PlotVector is not ICategoricalPlotVector categoryVector)
            return arrangeMap;

        foreach (var auxiliaryCluster in AuxiliaryModule.OrderAndClusterAuxiliaries(categoryVector))
        {
            // The null-forgiving operator relies on every cluster containing at least one
            // auxiliary.
            var firstAuxiliary = auxiliaryCluster.FirstOrDefault()!;

            // Skip(1).Any() tests for a second member without counting the whole cluster.
            arrangeMap = auxiliaryCluster.Skip(1).Any()
                ? firstAuxiliary switch
                {
                    StackedValueJumpAuxiliary => StackedValueJumpVerticalComponent.Instance.ArrangeCluster(
                        auxiliaryCluster, plotPackage, vectorPackage, arrangeMap),
                    _ => arrangeMap
                }
                : firstAuxiliary switch
                {
                    StackedCagrAuxiliary hcAux => StackedCagrVerticalComponent.Instance.Arrange(hcAux, plotPackage,
                        vectorPackage, arrangeMap),
                    StackedValueJumpAuxiliary hvjAux => StackedValueJumpVerticalComponent.Instance.Arrange(hvjAux,
                        plotPackage, vectorPackage, arrangeMap),
                    LevelDifferenceAuxiliary aux => LevelDifferenceVerticalComponent
                        .FromBarPoint(valuePoints)
                        .Arrange(aux, plotPackage, vectorPackage, arrangeMap),
                    ValueLineAuxiliary vlAux => ValueLineVerticalComponent.Instance.Arrange(vlAux, plotPackage,
                        vectorPackage, arrangeMap),
                    ConnectorAuxiliary cAux => ConnectorVerticalComponent.Instance.Arrange(cAux, vectorPackage,
                        valuePoints, arrangeMap, false),
                    _ => arrangeMap
                };
        }

        return arrangeMap;
    }

    /// <summary>
    /// Produces one container for all categories and a single tracker of every clipping that
    /// occurred while positioning the bars.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint> Points, ClippingTracker ClippingTracker)
        CalculateAllDataPoints(VerticalCategoricalPlotSpace space, PlotVectorVertical vector, IMatrixInfoProvider info)
    {
        var values = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
        var clippingTracker = new ClippingTracker();

        // Cast throws if any category is not a CategoryStacked, so every category of this vector
        // must be one.
        foreach (var category in vector.Categories.Cast<CategoryStacked>())
        {
            var axisCell = space.CategoryAxis.GetCell(category.Index);
            // Categories without an axis cell, or whose margins leave no valid cell, produce no
            // bars and no total labels.
            if (axisCell is null) continue;

            var fromPosition = axisCell.Start;
            var toPosition = axisCell.End;

            var cellGuides = new VerticalCellGuides(fromPosition, toPosition, category.Margin);
            if (!cellGuides.IsValid)
                continue;

            (values, clippingTracker) = CalculatePointsForCategory(space, category, values, 
                cellGuides, clippingTracker);
        }

        return (values, clippingTracker);
    }

    /// <summary>
    /// A null value is treated as 0. Positives grow from the stack's positive mark and negatives
    /// from its negative mark, so the two sides stack independently. Example: positive mark 30 and
    /// value 20 give the span from position(30) to position(50). Taking the min and the difference
    /// keeps the size non-negative for negative values.
    /// </summary>
    private static (bool Fits, double Position, double Size) CalculateDataPointLocation(
        ChartDataPoint dp, ValueStack stack, VerticalCategoricalPlotSpace space, ClippingTracker clippingTracker)
    {
        var dataPoint = dp.DataPoint ?? 0;
        var mark = dataPoint >= 0
            ? stack.PositiveMark
            : stack.NegativeMark;

        var (start, startClipping) = space.ValueClippedPosition(mark);
        if (startClipping is not ClippingLocation.NotClipped)
            clippingTracker.RegisterClipping(startClipping);

        var (end, endClipping) = space.ValueClippedPosition(mark + dataPoint);

        if (endClipping is not ClippingLocation.NotClipped)
            clippingTracker.RegisterClipping(endClipping);

        var position = Math.Min(start, end);
        var size = Math.Max(start, end) - position;

        // When both ends are clipped at the same location, the bar lies wholly outside the axis
        // and collapses to nothing. Only then is fits false, and that only suppresses the bar's
        // label.
        var clippingReducedToZero = 
            (startClipping is not ClippingLocation.NotClipped || 
             endClipping is not ClippingLocation.NotClipped) 
            && (startClipping == endClipping);

        var fits = startClipping is ClippingLocation.NotClipped && endClipping is ClippingLocation.NotClipped ||
                   !clippingReducedToZero;
        
        return (Fits: fits, Position: position, Size: size);
    }

    /// <summary>
    /// Applies only when every non-null value is positive. The minimum is taken over each
    /// category's first non-null value. Example: min 10 at resolution 3 gives 30 px, which exceeds
    /// 25, so the axis breaks from 0 to 10 with size 25. With no values, the minimum defaults to 0
    /// and no break is returned.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector,
        double resolution, AxisBreakKey key)
    {
        const int c_axisBreakSize = 25;

        var allValues = vector.Categories.SelectMany(c => c.DataPoints)
            .Where(x => x.DataPoint.HasValue);
        if (!allValues.All(x => x.DataPoint!.Value > 0))
            return null;

        var min = vector.Categories
            .Where(c => c.DataPoints.Any(p => p.DataPoint is not null))
            .Select(c => c.DataPoints
                .Where(x => x.DataPoint is not null)
                .Select(x => x.DataPoint!.Value)
                .FirstOrDefault())
            .DefaultIfEmpty(0)
            .Min();

        var marginHeightPx = min * resolution;

        if (marginHeightPx > c_axisBreakSize)
            return new AxisBreak(key, 0, min, c_axisBreakSize);

        return null;
    }

    /// <summary>
    /// A fresh ValueStack per category makes each category stack from zero. Each value is pushed
    /// only after its bar is placed, so the next bar starts where this one ended. Null values still
    /// yield a bar but do not move the stack. Points without a bar style are skipped entirely.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint> Points, ClippingTracker ClippingTracker)
        CalculatePointsForCategory(VerticalCategoricalPlotSpace space, CategoryStacked category,
            ValuePointContainerStacked<BarPoint> container, VerticalCellGuides cellGuides,
            ClippingTracker clippingTracker)
    {
        var stack = new ValueStack();

        foreach (var dp in category.DataPoints)
        {
            if (dp.Style is not BarPlotElementStyle style) continue;

            var (fits, position, size) =
                CalculateDataPointLocation(dp, stack, space, clippingTracker);

            var label = fits ? dp.Label : null;
            var dataPointValue = dp.DataPoint;

            var height = GetHeight(style.Size, cellGuides.HeightSafe);
            // Centres the bar in the safe band. Example: TopSafe 10, BottomSafe 50, height 30
            // gives top 15.
            var top = cellGuides.TopSafe + (cellGuides.BottomSafe - cellGuides.TopSafe - height) / 2D;

            var bar = new BarPoint(new Rectangle(position, top, size, height), style, label,
                dp.CategoryIndex, dp.SeriesIndex, dataPointValue, dp.SeriesSyntaxNodePath);
            container.Add(bar);
            if (dp.DataPoint.HasValue)
                stack.Push(dp.DataPoint.Value);
        }

        // Total labels are anchored at the final marks, after every value of the category has been
        // pushed.
        if (category.NegativeTotalChartLabel is { } negativeLabel)
        {
            var negLabel = StackedModule.CreateVerticalTotalLabel(negativeLabel, stack.NegativeMark,
                space, cellGuides, category.Index, 2D);
            if (negLabel is not null)
                container.Add(negLabel);
        }

        if (category.PositiveTotalChartLabel is { } positiveLabel)
        {
            var posLabel = StackedModule.CreateVerticalTotalLabel(positiveLabel, stack.PositiveMark,
                space, cellGuides, category.Index, 2D);
            if (posLabel is not null)
                container.Add(posLabel);
        }

        return (container, clippingTracker);
    }

    private StackedBarSeriesElementGizmoSource GetGizmoSourceForValue(BarPoint value)
        => new(value, ChartDirection.Vertical);

    /// <summary>
    /// Example with safe height 40: Automatic gives 30, Relative 50 gives 20, Absolute 60 is capped
    /// to 40, and FitToContent always gives 20 regardless of space. An unset state throws.
    /// </summary>
    private static double GetHeight(ModableLength size, double safeHeight) => size.State switch
    {
        ModableLengthState.Automatic => AutomaticRelative * safeHeight,
        ModableLengthState.FitToContent => DefaultHeight,
        ModableLengthState.Absolute => Math.Min(size.Length, safeHeight),
        ModableLengthState.Relative => size.Length / 100D * safeHeight,
        ModableLengthState.FitToSize => safeHeight,
        _ => throw new InvalidOperationException("State must be set")
    };

    /// <summary>
    /// Returns the package untouched unless both the space and the vector are of the vertical
    /// categorical kinds. The steps must run in this order: the axis breaks are built from the
    /// gizmo elements, total labels are pushed only after all labels exist, and auxiliaries come
    /// last so they see the complete map.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace space
            || vectorPackage.PlotVector is not PlotVectorVertical vector)
        {
            return vectorPackage;
        }

        // The horizontal guides use Origo.X as the bar baseline between the space's left and right
        // bounds.
        var plotGuides = new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right,
            PlotCutAway.FromSpace(space));
        var clipper = VerticalOriginClipper.Create(plotGuides, vector.CategoryAxis, vector.OrigoLine);

        var axisBreaks = vector.GetAxisBreakVisuals();

        var arrangeMap = vectorPackage.ArrangeMap;

        var (points, clippingTracker) = CalculateAllDataPoints(space, vector, plotPackage.Info);
        arrangeMap = arrangeMap.Merge(points.ArrangeMap);

        var allGizmo = points.Series.SelectMany(s =>
            s.Values.Select(bp =>
                new StackedBarSeriesMapElement(bp, axisBreaks, GetGizmoSourceForValue(bp), clipper)));
        arrangeMap = arrangeMap.AddRange(allGizmo);

        var axisBreakMap = AxisBreakResources.ArrangeAxisBreaks(allGizmo, space.Bounds, space.ValueAxis, space.Origo.X,
                ChartDirection.Vertical, vector.GetVisuals());

        arrangeMap = arrangeMap.AddRange(axisBreakMap);

        var seriesLabelMap = SeriesLabelModule.CreateVerticalSeriesLabels(points, plotGuides, axisBreaks);
        arrangeMap = arrangeMap.Merge(seriesLabelMap);

        arrangeMap = SeriesLabelModule.CreateFullSeriesLabels(arrangeMap, points, vector, space);
        arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(clippingTracker, space.Bounds));

        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Right);
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, points);

        return vectorPackage with { ArrangeMap = arrangeMap };
    }

    /// <summary>
    /// Measures how far total labels and auxiliaries reach beyond the axis range. Example: baseLeft
    /// 0, a stacked minimum at position 20 and a negative label 30 wide give newLeft -10, so
    /// leftAuxSpace is 10. An end that is clipped adds no label width. Only CAGR and value-jump
    /// auxiliaries widen the right side, and both results are floored at 0.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
    {
        var baseLeft = axis.CalculateUnclippedPosition(axis.MinValue);
        var baseRight = axis.CalculateUnclippedPosition(axis.MaxValue);

        var left = baseLeft;
        var right = baseRight;

        foreach (var stackedCategory in vector.Categories.Cast<CategoryStacked>())
        {
            var (stackedMin, stackedMax) = PlotComponentResources.CalculateStackedMinMax(stackedCategory);

            var (start, startClipping) = axis.CalculateClippedPosition(stackedMin);

            if (startClipping is ClippingLocation.NotClipped)
            {
                var position = LabelRenderingResource.CalculateTotalLabelWidth(
                    stackedCategory.NegativeTotalChartLabel, 2);
                var newLeft = start - position;

                left = Math.Min(left, newLeft);
            }

            var (end, endClipping) = axis.CalculateClippedPosition(stackedMax);

            if (endClipping is ClippingLocation.NotClipped)
            {
                var position = LabelRenderingResource.CalculateTotalLabelWidth(
                    stackedCategory.PositiveTotalChartLabel, 2);
                var newRight = end + position;

                right = Math.Max(right, newRight);
            }
        }

        foreach (var auxiliary in vector.Auxiliaries)
        {
            switch (auxiliary)
            {
                case StackedCagrAuxiliary cagr:
                    var valueSpace = StackedCagrVerticalComponent.Instance.MeasureSpacing(cagr, vector, axis);
                    right = Math.Max(right, valueSpace.Right);
                    break;
                case StackedValueJumpAuxiliary svj:
                    var sccValueSpace = StackedValueJumpVerticalComponent.Instance.MeasureSpacing(svj, vector, axis);
                    right = Math.Max(right, sccValueSpace.Right);
                    break;
            }
        }

        var leftAuxSpace = Math.Max(0, baseLeft - left);
        var rightAuxSpace = Math.Max(0, right - baseRight);

        return new AuxiliarySpacing(leftAuxSpace, rightAuxSpace);
    }

    public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution,
        IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        // First throws when the vector has no axis break entries, so at least one must exist. Only
        // the first entry is used.
        var modAxisBreak = vector.AxisBreaks.First();

        switch (modAxisBreak.State)
        {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, resolution, modAxisBreak.AxisBreakKey);

            case AxisBreakMode.Manual:
                var size = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories,
                    modAxisBreak, ChartDirection.Vertical);

                // Manual breaks are resolved against stacked categories only; OfType drops any
                // other kind.
                var sc = vector.Categories.OfType<CategoryStacked>().ToImmutableArray();

                return DefaultAxisBreakResolver.Resolve(sc, modAxisBreak, resolution, size,
                    dataMinValue, dataMaxValue);


            // Any other mode produces no axis break.
            default:
                return null;
        }
    }

    /// <summary>
    /// The range comes from the stacked sums, so it spans the largest positive and negative stack
    /// rather than single values.
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
        => PlotComponentResources.CalculateStackedMinMax(vector);

    /// <summary>
    /// Fraction of the safe cell height used for automatic bar height.
    /// </summary>
    private const double AutomaticRelative = 0.75;
    /// <summary>
    /// Fixed bar height used for FitToContent, independent of the available space.
    /// </summary>
    private const double DefaultHeight = 20;
}
