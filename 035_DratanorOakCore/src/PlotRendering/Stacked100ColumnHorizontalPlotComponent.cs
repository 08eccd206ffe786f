/*
 * Lays out 100% stacked columns for a horizontal categorical plot. Categories occupy columns, and
 * values run along the vertical direction. Arrange has CalculateAllDataPoints sum each category's
 * column span and pass its guides to CalculatePointsForCategory, which places every data point as
 * a BarPoint using the category's absolute total and adds in-range total labels. A single
 * container and ClippingTracker are shared across categories. Arrange then adds series elements,
 * axis breaks, series labels, clipping markers, upward-pushed total labels and auxiliaries in that
 * order. CalculateAuxiliaryHeight and CalculateMinMax divide stacked extremes by each category's
 * spread.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.Resources;
using Dratanor.StateMachine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Component for 100% stacked column plot vectors by category.
/// </summary>
public sealed class Stacked100ColumnHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
	/// <summary>
	/// This is the only instance, since the constructor is private. The class has no instance
	/// fields, so all callers share it.
	/// </summary>
	public static readonly Stacked100ColumnHorizontalPlotComponent Instance = new();

    /// <summary>
    /// Tolerance for comparing relative totals and stacked extremes with the axis limits, so
    /// rounding overshoot below 0.000001 still counts as inside.
    /// </summary>
    private const double c_clippingThreshold = 1e-06;

    private Stacked100ColumnHorizontalPlotComponent()
    {
    }

    /// <summary>
    /// Passes the arrange map through one component per cluster, using the cluster's first
    /// auxiliary. Only level difference, value line and connector are handled here. Any other type,
    /// or an empty cluster whose FirstOrDefault is null, falls to the discard arm and leaves the
    /// map unchanged.
    /// </summary>
    private IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
    {
        // A non-categorical vector has no auxiliaries to read, so the map is returned as it is.
        if (vectorPackage.PlotVector is not ICategoricalPlotVector categories)
            return arrangeMap;

        foreach (IEnumerable<IPlotAuxiliary> list in categories.OrderAndClusterAuxiliaries())
        {
            IPlotAuxiliary auxiliary = list.FirstOrDefault();

            arrangeMap = auxiliary switch
            {
                LevelDifferenceAuxiliary levelDifence =>
                    LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints)
                        .Arrange(levelDifence, plotPackage, vectorPackage, arrangeMap),
                ValueLineAuxiliary valueLine =>
                    ValueLineHorizontalComponent.Instance.Arrange(valueLine, plotPackage, vectorPackage, arrangeMap),
				ConnectorAuxiliary connector =>
					ConnectorHorizontalComponent.Instance.Arrange(connector, vectorPackage, valuePoints, arrangeMap, false),
				_ => arrangeMap
            };
        }

        return arrangeMap;
    }

    /// <summary>
    /// Accumulates the points and clipping of every category into one category-ordered container
    /// and one tracker.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculateAllDataPoints(
        HorizontalCategoricalPlotSpace space,
        IMatrixInfoProvider info,
        PlotVectorHorizontal vector)
    {
        ValuePointContainerStacked<BarPoint> container = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
        ClippingTracker clippingTracker = new();

        // Cast throws InvalidCastException if any category is not a CategoryStacked100.
        foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
        {
            int categoryIndex = category.Index;
            int categorySpan = category.ChartDirectionSpan;
            // A category covers its span of columns from its first column's left edge. For
            // example, index 1 with span 2 sums the widths of columns 1 and 2.
            double left = info.GetColumnLeft(categoryIndex);
            double cellWidths = Enumerable.Range(categoryIndex, categorySpan)
                .Sum(x => info.GetColumnWidth(x));
            double right = left + cellWidths;

            // Invalid guides, after applying the margin, skip the category, so it gets no columns
            // and no total labels.
            HorizontalCellGuides cellGuides = new(left, right, category.Margin);
            if (!cellGuides.IsValid)
                continue;

			(container, clippingTracker) = CalculatePointsForCategory(space, category, container, cellGuides, clippingTracker);
        }

        return (container, clippingTracker);
    }

	/// <summary>
	/// Adds one category's columns and total labels to the given container and returns the same
	/// container and tracker.
	/// </summary>
	private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculatePointsForCategory(HorizontalCategoricalPlotSpace space,
	CategoryStacked100 category,
	ValuePointContainerStacked<BarPoint> container,
	HorizontalCellGuides cellGuides,
	ClippingTracker clippingTracker)
	{
		// The total sums absolute values with nulls as 0; for example, 40, −20 and 40 give 100.
		double totalValue = category.DataPoints.Sum(x => Math.Abs(x.DataPoint ?? 0));

		// The stack is passed to CalculateDataPointLocation before the current value is pushed, so
		// each column is placed against earlier values only. Its marks later position the total
		// labels.
		ValueStack valueStack = new();

		foreach (ChartDataPoint dataPoint in category.DataPoints)
		{
			// A null value is skipped and not pushed, but it already counted as 0 in the total.
			if (dataPoint.DataPoint is null)
				continue;

			// A point whose style is not a bar style is skipped and not pushed, yet its absolute
			// value remains in totalValue.
			if (dataPoint.Style is not BarPlotElementStyle style)
				continue;

			(bool hasPoints, double barBottom, double barHeight) = dataPoint.CalculateDataPointLocation(totalValue, valueStack, space, clippingTracker);

			// A point with no location is not pushed, so the next column stacks as if it were
			// absent.
			if (!hasPoints)
				continue;

            // Column width comes from the style size within the safe cell width.
            double barSize = StackedModule.GetWidth(style.Size, cellGuides.WidthSafe);
            double barWidth = barSize;

            // Centres the column in the safe area. For example, LeftSafe 100, RightSafe 160 and
            // width 40 give 100 + (60 − 40) / 2 = 110.
            double barLeft = cellGuides.LeftSafe + (cellGuides.RightSafe - cellGuides.LeftSafe - barWidth) / 2;

            // The rectangle combines the centred left edge and width with the bottom and height
            // from the stacked location.
            BarPoint barPoint = new(new Rectangle(barLeft, barBottom, barWidth, barHeight),
                style,
                dataPoint.Label,
                dataPoint.CategoryIndex,
				dataPoint.SeriesIndex,
				dataPoint.DataPoint,
                dataPoint.SeriesSyntaxNodePath);
            
            container.Add(barPoint);

            // The value is pushed after the column is added, so the next point stacks on top of
            // it.
            valueStack.Push(dataPoint.DataPoint.Value);
        }

        // Axis limits on the relative scale, used to keep only total labels that lie within the
        // axis.
        double min = space.ValueAxis.MinValue;
        double max = space.ValueAxis.MaxValue;

        // negative total
        double negativeTotalRelative = valueStack.NegativeMark / totalValue;

        // The negative label is added only when its position lies strictly inside min − tolerance
        // and max + tolerance. With a zero total and a zero mark, the result is NaN, and no label
        // is added.
        if (category.NegativeTotalChartLabel is not null
            && negativeTotalRelative > min - c_clippingThreshold
            && negativeTotalRelative < max + c_clippingThreshold)
        {
            LabelMapElement labelMapElement = StackedModule.CreateHorizontalTotalLabel(category.NegativeTotalChartLabel, negativeTotalRelative, space, cellGuides, category.Index);

            // A null label result adds nothing.
            if (labelMapElement is not null) container.Add(labelMapElement);
        }

        // positive total
        double positiveTotalRelative = valueStack.PositiveMark / totalValue;

        // The positive total uses the same widened range test.
        if (category.PositiveTotalChartLabel is not null
            && positiveTotalRelative < max + c_clippingThreshold
            && positiveTotalRelative > min - c_clippingThreshold)
        {
            LabelMapElement labelMapElement = StackedModule.CreateHorizontalTotalLabel(category.PositiveTotalChartLabel, positiveTotalRelative, space, cellGuides, category.Index);

            if (labelMapElement is not null) container.Add(labelMapElement);
        }

        return (container, clippingTracker);
    }

    /// <summary>
    /// Gizmo sources for these columns carry the horizontal chart direction.
    /// </summary>
    private StackedBarSeriesElementGizmoSource GetGizmoSourceForValue(BarPoint value)
    {
        return new StackedBarSeriesElementGizmoSource(value, ChartDirection.Horizontal);
    }

    /// <summary>
    /// Entry point for layout. Mismatched space or vector types return the package unchanged;
    /// otherwise a copy carrying the new map is returned.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
            return vectorPackage;

        if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
            return vectorPackage;

        IUIElement plot = plotPackage.Plot;

        // The guides are built from the bounds height, origin Y and bounds top, and they feed both
        // the origin clipper and the cut-away.
        PlotGuides plotGuides = new(space.Bounds.Height, space.Origo.Y, space.Bounds.Top, PlotCutAway.FromSpace(space));
        IMatrixInfoProvider info = plotPackage.Info;
        HorizontalOriginClipper originClipper = HorizontalOriginClipper.Create(plotGuides, vector.CategoryAxis, vector.OrigoLine);

        // The incoming map is taken first, and every later step extends it.
        IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;

        (ValuePointContainerStacked<BarPoint> valuePoints, ClippingTracker tracker) = CalculateAllDataPoints(space, info, vector);

        // Adds the container's map, which already holds the total labels created per category.
        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

        // Shared by the series elements and the series labels.
        ImmutableArray<AxisBreakVisual> axisBreaks = vector.GetAxisBreakVisuals();

        // Deferred query: AddRange and ArrangeAxisBreaks each enumerate it and build their own
        // element instances.
        IEnumerable<StackedBarSeriesMapElement> mapElements = valuePoints.Series.SelectMany(s => s.Values.Select(bp => new StackedBarSeriesMapElement(bp, axisBreaks, GetGizmoSourceForValue(bp), originClipper)));
        arrangeMap = arrangeMap.AddRange(mapElements);

        // Axis break marks are arranged from the column elements relative to the origin Y.
        IPlotArrangeMap axisBreakArrangeMap = AxisBreakResources.ArrangeAxisBreaks(mapElements, space.Bounds, space.ValueAxis, space.Origo.Y, ChartDirection.Horizontal, vector.GetVisuals());
        arrangeMap = arrangeMap.Merge(axisBreakArrangeMap);

        // Series labels are positioned relative to the origin Y.
        IPlotArrangeMap seriesLabelsMap = SeriesLabelModule.CreateHorizontalSeriesLabels(valuePoints, space.Origo.Y, axisBreaks);
        arrangeMap = arrangeMap.Merge(seriesLabelsMap);

        arrangeMap = SeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, (IPlotSpace)space);
        // Clipping markers depend on the tracker filled by CalculateAllDataPoints above.
        arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(tracker, space.Bounds));

        // Total labels are pushed upward once every label is present. Auxiliaries run last and see
        // the full map.
        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Up);
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

        return vectorPackage with { ArrangeMap = arrangeMap};
    }

    /// <summary>
    /// Measures, in pixels, how far total labels and CAGR or value jump auxiliaries extend below
    /// and above the column extremes. It starts from the axis extents, so only overhang beyond them
    /// is reported.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
    {
        double bottom = 0;
        double bottomWithTotalLabel = 0;
        double top = 0;
        double topWithTotalLabel = 0;

        bottom = bottomWithTotalLabel = axis.MinValue * axis.Resolution;
        top = topWithTotalLabel = axis.MaxValue * axis.Resolution;

        foreach(CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
        {
            (double min, double max) = category.CalculateStackedMinMax();

            // Express the stacked range as fractions of the category spread, matching the axis.
            double difference = max - min;
            (min, max) = difference.IsCloseTo(0) ? (0d, 1d) : (min / difference, max / difference);

            // negative values
            if (!(min < axis.MinValue - c_clippingThreshold))
            {
                // Reached only when the low end is not clipped. For example, min −0.25 at
                // resolution 400 is −100 px, and a 20 px label moves the labelled edge to −120.
                double pixValue = min * axis.Resolution;

                double maxTotalLabelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel);

                double pixValueWithTotalLabel = pixValue - maxTotalLabelHeight;

                bottom = Math.Min(bottom, pixValue);
                bottomWithTotalLabel = Math.Min(bottomWithTotalLabel, pixValueWithTotalLabel);
            }

            // positive values
            if (!(max > axis.MaxValue + c_clippingThreshold))
            {
                // The top mirrors the bottom by adding the positive label height.
                double pixValue = max * axis.Resolution;

                double maxTotalLabelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel);

                double pixValueWithTotalLabel = pixValue + maxTotalLabelHeight;

                top = Math.Max(top, pixValue);
                topWithTotalLabel = Math.Max(topWithTotalLabel, pixValueWithTotalLabel);
            }
        }

        // CAGR and value jump spacing can only raise the labelled top.
        IPlotAuxiliary[] auxiliaries = vector.Auxiliaries.ToArray();

        foreach (var plotAux in auxiliaries)
        {
            switch(plotAux)
            {
                case StackedCagrAuxiliary cagrAux:
                    var cagrSpacing = StackedCagrHorizontalComponent.Instance.CalculateSpacing(cagrAux, vector, axis);
                    topWithTotalLabel = Math.Max(topWithTotalLabel, cagrSpacing.Top);
                    break;

                case StackedValueJumpAuxiliary stackedValueAux:
                    var svjSpacing = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(stackedValueAux, vector, axis);
                    topWithTotalLabel = Math.Max(topWithTotalLabel, svjSpacing.Top);
                    break;

                case ValueLineAuxiliary valueLine:
                    var valueLineSpacing = ValueLineHorizontalComponent.Instance.CalculateSpacing(valueLine, vector, axis);
                    break;
            }
        }

        // Each side is the gap between the labelled and unlabelled extremes, never below 0. With
        // −100 and −120, the bottom spacing is 20.
        double b = Math.Max(0, bottom - bottomWithTotalLabel);
        double t = Math.Max(0, topWithTotalLabel - top);

        return new AuxiliarySpacing(b, t);
    }

    /// <summary>
    /// Reads only the first axis break, and First throws on an empty list. Only manual mode
    /// resolves a break, using CategoryStacked100 categories; any other mode returns null.
    /// </summary>
    public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        ModableAxisBreak modableAxisBreak = vector.AxisBreaks.First();

        if (modableAxisBreak.State is AxisBreakMode.Manual)
        {
            double minBreakSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, modableAxisBreak, ChartDirection.Horizontal);
            
            return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<CategoryStacked100>().ToImmutableArray(), modableAxisBreak, resolution, minBreakSize, dataMinValue, dataMaxValue);
        }

        return null;
    }

    /// <summary>
    /// Takes each category's stacked extremes divided by its spread. For example, min −30 and max
    /// 70 give −0.3 and 0.7. The seeds are −1 and 1, so no categories return (1, −1).
    /// </summary>
    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
    {
        double maxValueEmpiric = -1;
        double minValueEmpiric = 1;

        foreach (Category category in vector.Categories)
        {
            (double min, double max) = category.CalculateStackedMinMax();

            double difference = max - min;

            if (!difference.IsCloseTo(0))
            {
                maxValueEmpiric = Math.Max(max / difference, maxValueEmpiric);
                minValueEmpiric = Math.Min(min / difference, minValueEmpiric);
            }
            else
            {
                // A category with no spread ensures the range covers at least 0 to 1.
                maxValueEmpiric = Math.Max(1, maxValueEmpiric);
                minValueEmpiric = Math.Min(0, minValueEmpiric);
            }
        }

        return (minValueEmpiric, maxValueEmpiric);
    }
}
