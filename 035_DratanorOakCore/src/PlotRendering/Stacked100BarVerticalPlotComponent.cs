/*
 * Lays out 100% stacked bars for a vertical categorical plot. Categories occupy rows, and values
 * run between the left and right guides. Arrange has CalculateAllDataPoints measure each
 * category's row span and pass it to CalculatePointsForCategory, which turns every data point into
 * a BarPoint using the category's absolute total and adds in-range total labels. One container and
 * one ClippingTracker are shared across all categories. Arrange then adds series elements, axis
 * breaks, series labels, clipping markers, right-pushed total labels and auxiliaries to the
 * arrange map in that order. CalculateAuxiliaryWidth and CalculateMinMax divide each category's
 * stacked extremes by its spread to match the fractional axis.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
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
/// Component for 100% stacked bar plot vectors by category.
/// </summary>
public sealed class Stacked100BarVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
{
	/// <summary>
	/// This is the only instance, since the constructor is private. The class has no instance
	/// fields, so every caller shares this one object.
	/// </summary>
	public static readonly Stacked100BarVerticalPlotComponent Instance = new();

    /// <summary>
    /// Tolerance used when comparing relative totals and stacked extremes with the axis limits. A
    /// value that passes a limit by less than 0.000001 through rounding still counts as inside.
    /// </summary>
    private const double c_clippingThreshold = 1e-06;

    private Stacked100BarVerticalPlotComponent()
    {
    }

    /// <summary>
    /// Passes the arrange map through one component per auxiliary cluster, so each component
    /// receives what earlier ones added. Only the first auxiliary of a cluster chooses the
    /// component. An empty cluster gives null from FirstOrDefault, which matches no type pattern
    /// and falls to the discard arm, leaving the map unchanged.
    /// </summary>
    private IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
    {
        // Auxiliaries are read only from a categorical vector; any other vector returns the map as
        // it is.
        if (vectorPackage.PlotVector is not ICategoricalPlotVector categories)
            return arrangeMap;

        foreach (IEnumerable<IPlotAuxiliary> list in categories.OrderAndClusterAuxiliaries())
        {
            IPlotAuxiliary auxiliary = list.FirstOrDefault();

            // Level difference gets a new component built from the computed bar points, and
            // connectors receive those points directly. The other arms call shared instances that
            // work from the packages alone.
            arrangeMap = auxiliary switch
            {
                StackedCagrAuxiliary stackedCagr => StackedCagrVerticalComponent.Instance.Arrange(stackedCagr, plotPackage,
                    vectorPackage, arrangeMap),
                StackedValueJumpAuxiliary stackedValueJump => StackedValueJumpVerticalComponent.Instance.Arrange(
                    stackedValueJump, plotPackage, vectorPackage, arrangeMap),
                LevelDifferenceAuxiliary levelDifence =>
                    LevelDifferenceVerticalComponent.FromBarPoint(valuePoints)
                        .Arrange(levelDifence, plotPackage, vectorPackage, arrangeMap),
                ValueLineAuxiliary valueLine =>
                    ValueLineVerticalComponent.Instance.Arrange(valueLine, plotPackage, vectorPackage, arrangeMap),
				ConnectorAuxiliary connector =>
					ConnectorVerticalComponent.Instance.Arrange(connector, vectorPackage, valuePoints, arrangeMap, false),
				_ => arrangeMap
            };
        }

        return arrangeMap;
    }

    /// <summary>
    /// Creates one category-ordered container and one ClippingTracker for the whole vector. Both
    /// pass through CalculatePointsForCategory for every category, so points and clipping from all
    /// categories accumulate together.
    /// </summary>
    private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculateAllDataPoints(
        VerticalCategoricalPlotSpace space,
        PlotVectorVertical vector, IMatrixInfoProvider info)
    {
        ValuePointContainerStacked<BarPoint> container = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
        ClippingTracker clippingTracker = new();

        // Cast throws InvalidCastException if any category is not a CategoryStacked100.
        foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
        {
            int categoryIndex = category.Index;
            int categorySpan = category.ChartDirectionSpan;
            // A category can span several rows, so its extent is its first row's top plus the
            // summed heights of its span. For example, index 2 with span 3 sums rows 2, 3 and 4; a
            // span of 0 gives zero height.
            double top = info.GetRowTop(categoryIndex);
            double cellHeights = Enumerable.Range(categoryIndex, categorySpan)
                .Sum(x => info.GetRowHeight(x));
            double bottom = top + cellHeights;

			// The margin shrinks the row extent to the safe area that bar thickness and centring
			// use.
			VerticalCellGuides cellGuides = new(top, bottom, category.Margin);

            // A category with invalid guides produces neither bars nor total labels.
            if (!cellGuides.IsValid)
                continue;

			(container, clippingTracker) = CalculatePointsForCategory(space, category, container, cellGuides, clippingTracker);
        }

        return (container, clippingTracker);
    }

	/// <summary>
	/// Turns one category's data points into BarPoints and total labels and adds them to the
	/// container it receives, then returns that container and tracker to the caller.
	/// </summary>
	private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculatePointsForCategory(VerticalCategoricalPlotSpace space,
	CategoryStacked100 category,
	ValuePointContainerStacked<BarPoint> container,
	VerticalCellGuides cellGuides,
	ClippingTracker clippingTracker)
	{
		// The total is the sum of absolute values, with nulls counted as 0, so negative and
		// positive values both add to it. For example, 30, −10 and 60 give 100.
		double totalValue = category.DataPoints.Sum(x => Math.Abs(x.DataPoint ?? 0));

		// Holds the values already placed in this category. CalculateDataPointLocation reads it
		// before the current value is pushed, so each bar is placed against only the values
		// stacked before it. Its negative and positive marks later position the total labels.
		ValueStack valueStack = new();

		foreach (ChartDataPoint dataPoint in category.DataPoints)
		{
			// A null value is skipped and never pushed, although it already counted as 0 in the
			// total.
			if (dataPoint.DataPoint is null)
				continue;

			// A point without a bar style is skipped and not pushed, but its absolute value stays
			// in totalValue.
			if (dataPoint.Style is not BarPlotElementStyle style)
				continue;

			(bool hasPoints, double barLocation, double barWidth) = dataPoint.CalculateDataPointLocation(totalValue, valueStack, space, clippingTracker);

            // When no location results, the value is not pushed either, so later bars stack as if
            // this point were absent.
            if (!hasPoints)
                continue;

            // Bar thickness comes from the style size measured within the row's safe guides.
            double barSize = StackedModule.GetHeight(style.Size, cellGuides);
            double barHeight = barSize;

            // Centres the bar in the safe row area. For example, TopSafe 10, BottomSafe 50 and
            // thickness 20 give 10 + (40 − 20) / 2 = 20.
            double barLeft = cellGuides.TopSafe + (cellGuides.BottomSafe - cellGuides.TopSafe - barHeight) / 2;

            BarPoint barPoint = new(new Rectangle(barLocation, barLeft, barWidth, barHeight),
                style,
                dataPoint.Label,
                dataPoint.CategoryIndex,
				dataPoint.SeriesIndex,
				dataPoint.DataPoint,
                dataPoint.SeriesSyntaxNodePath);
            
            container.Add(barPoint);

            if (dataPoint.DataPoint.HasValue)
            {
                valueStack.Push(dataPoint.DataPoint.Value);
            }
        }

        // These axis limits are on the same relative scale as the totals and decide whether a
        // total label is kept.
        double min = space.ValueAxis.MinValue;
        double max = space.ValueAxis.MaxValue;

        // negative total
        double negativeTotalRelative = valueStack.NegativeMark / totalValue;
        ChartLabel? negativeTotalChartLabel = category.NegativeTotalChartLabel;

        // The negative total label is added only when its relative position lies strictly between
        // min − tolerance and max + tolerance; with an axis of −0.5 to 1, a position of −0.5000005
        // still passes. If totalValue and the mark are both 0, the division gives NaN, every
        // comparison is false, and no label is added.
        if (negativeTotalChartLabel is not null
            && negativeTotalRelative > min - c_clippingThreshold
            && negativeTotalRelative < max + c_clippingThreshold)
        {
			LabelMapElement labelMapElement = StackedModule.CreateVerticalTotalLabel(negativeTotalChartLabel, negativeTotalRelative, space, cellGuides, category.Index);
            // Label creation can return null, in which case nothing is added.
            if (labelMapElement is not null) container.Add(labelMapElement);
        }

        // positive total
        double positiveTotalRelative = valueStack.PositiveMark / totalValue;
        ChartLabel? positiveTotalChartLabel = category.PositiveTotalChartLabel;

        // The positive total passes the same tolerance-widened range test as the negative one.
        if (positiveTotalChartLabel is not null
            && positiveTotalRelative < max + c_clippingThreshold
            && positiveTotalRelative > min - c_clippingThreshold)
        {
			LabelMapElement labelMapElement = StackedModule.CreateVerticalTotalLabel(positiveTotalChartLabel, positiveTotalRelative, space, cellGuides, category.Index);
            if (labelMapElement is not null) container.Add(labelMapElement);
        }

        return (container, clippingTracker);
    }

    /// <summary>
    /// Gizmo sources for these bars carry the vertical chart direction.
    /// </summary>
    private StackedBarSeriesElementGizmoSource GetGizmoSourceForValue(BarPoint value)
    {
        return new StackedBarSeriesElementGizmoSource(value, ChartDirection.Vertical);
    }

    /// <summary>
    /// Entry point for layout. If the space or vector type does not match, the package comes back
    /// unchanged; otherwise a copy with the extended arrange map is returned.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace space)
            return vectorPackage;

        if (vectorPackage.PlotVector is not PlotVectorVertical vector)
            return vectorPackage;

        // The guides run from the plot's left edge through the origin X to its right edge. The
        // clipper built from them, the category axis and the origin line is given to every series
        // element.
        PlotGuides plotGuides = new(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space));
        VerticalOriginClipper clipper = VerticalOriginClipper.Create(plotGuides, vector.CategoryAxis, vector.OrigoLine);
        
        (ValuePointContainerStacked<BarPoint> valuePoints, ClippingTracker tracker) = CalculateAllDataPoints(space, vector, plotPackage.Info);

        // The same axis break visuals go to both the series elements and the series labels.
        ImmutableArray<AxisBreakVisual> axisBreaks = vector.GetAxisBreakVisuals();

        IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;
        // Brings in the map the container collected, including the total labels added during point
        // calculation.
        arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

        // The query is deferred, so AddRange and ArrangeAxisBreaks each enumerate it, and each
        // enumeration constructs its own element instances.
        IEnumerable<StackedBarSeriesMapElement> mapElements = valuePoints.Series.SelectMany(s => s.Values.Select(bp => new StackedBarSeriesMapElement(bp, axisBreaks, GetGizmoSourceForValue(bp), clipper)));
        arrangeMap = arrangeMap.AddRange(mapElements);

        // Axis break marks are laid out from the bar elements relative to the origin X.
        IPlotArrangeMap axisBreakArrangeMap = AxisBreakResources.ArrangeAxisBreaks(mapElements, space.Bounds, space.ValueAxis, space.Origo.X, ChartDirection.Vertical, vector.GetVisuals());
        arrangeMap = arrangeMap.Merge(axisBreakArrangeMap);

        IPlotArrangeMap seriesLabelsMap = SeriesLabelModule.CreateVerticalSeriesLabels(valuePoints, plotGuides, axisBreaks);
        arrangeMap = arrangeMap.Merge(seriesLabelsMap);

        arrangeMap = SeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, (IPlotSpace)space);
        // Clipping markers come from the tracker filled during point calculation, so
        // CalculateAllDataPoints must run before this line.
        arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(tracker, space.Bounds));

        // Total labels are pushed right only after all labels are in the map. Auxiliaries run
        // last, so they receive the complete map.
        arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Vector.Right);
        arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

        return vectorPackage with {ArrangeMap = arrangeMap};
    }

    /// <summary>
    /// Measures, in pixels, how far total labels and CAGR or value jump auxiliaries reach beyond
    /// the bar extremes on the left and right. Both sides start at the axis extents in pixels, so
    /// only overhang past them counts.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
    {
        double left = 0;
        double leftWithTotalLabel = 0;
        double right = 0;
        double rightWithTotalLabel = 0;

        left = leftWithTotalLabel = axis.MinValue * axis.Resolution;
        right = rightWithTotalLabel = axis.MaxValue * axis.Resolution;

        foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
        {
            (double min, double max) = category.CalculateStackedMinMax();

            double difference = max - min;

            // Dividing by the spread puts the stacked extremes on the fractional axis scale; for
            // example, min −20 and max 80 become −0.2 and 0.8. A zero spread leaves them unscaled.
            if (!difference.IsCloseTo(0))
            {
                min /= difference;
                max /= difference;
            }

            // Only a side that the axis does not clip reserves room for its total label. For
            // example, min −0.25 at resolution 400 is −100 px, and a 30 px label moves the
            // labelled edge to −130.
            if (!(min < axis.MinValue - c_clippingThreshold))
            {
                double pixValue = min * axis.Resolution;

                double maxTotalLabelWidth = LabelRenderingResource.CalculateTotalLabelWidth(category.NegativeTotalChartLabel);

                double pixValueWithTotalLabel = pixValue - maxTotalLabelWidth;

                left = Math.Min(left, pixValue);
                leftWithTotalLabel = Math.Min(leftWithTotalLabel, pixValueWithTotalLabel);
            }

            // The positive side mirrors the negative one and adds the label width to the right
            // edge.
            if (!(max > axis.MaxValue + c_clippingThreshold))
            {
                double pixValue = max * axis.Resolution;

                double maxTotalLabelWidth = LabelRenderingResource.CalculateTotalLabelWidth(category.PositiveTotalChartLabel);

                double pixValueWithTotalLabel = pixValue + maxTotalLabelWidth;

                right = Math.Max(right, pixValue);
                rightWithTotalLabel = Math.Max(rightWithTotalLabel, pixValueWithTotalLabel);
            }
        }

        // Of the auxiliaries, only CAGR and value jump affect spacing, and only on the right.
        IPlotAuxiliary[] auxiliaries = vector.Auxiliaries.ToArray();

        foreach (var plotAux in auxiliaries)
        {
            switch (plotAux)
            {
                case StackedCagrAuxiliary cagrAux:
                    var cagrSpacing = StackedCagrVerticalComponent.Instance.MeasureSpacing(cagrAux, vector, axis);
                    rightWithTotalLabel = Math.Max(rightWithTotalLabel, cagrSpacing.Right);
                    break;

                case StackedValueJumpAuxiliary stackedValueAux:
                    var svjSpacing = StackedValueJumpVerticalComponent.Instance.MeasureSpacing(stackedValueAux, vector, axis);
                    rightWithTotalLabel = Math.Max(rightWithTotalLabel, svjSpacing.Right);
                    break;
            }
        }

        // Overhang is the gap between the labelled and unlabelled extremes, clamped at 0. With
        // −100 and −130, the left spacing is 30.
        double l = Math.Max(0, left - leftWithTotalLabel);
        double r = Math.Max(0, rightWithTotalLabel - right);

        return new AuxiliarySpacing(l, r);
    }

    /// <summary>
    /// Only the first axis break is read, and First throws if there is none. A break is resolved
    /// only in manual mode, and only CategoryStacked100 categories take part; any other mode
    /// returns null.
    /// </summary>
    public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        ModableAxisBreak modableAxisBreak = vector.AxisBreaks.First();

        if (modableAxisBreak.State is AxisBreakMode.Manual)
        {
            double minBreakSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, modableAxisBreak, ChartDirection.Vertical);
            
            return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<CategoryStacked100>().ToImmutableArray(), modableAxisBreak, resolution, minBreakSize, dataMinValue, dataMaxValue);
        }

        return null;
    }

    /// <summary>
    /// Returns the lowest and highest extremes over all categories, each divided by its category's
    /// spread. The seeds are −1 for max and 1 for min, so with no categories the result is (1, −1).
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
                // A category with no spread widens the range to cover at least 0 to 1.
                maxValueEmpiric = Math.Max(1, maxValueEmpiric);
                minValueEmpiric = Math.Min(0, minValueEmpiric);
            }
        }

        return (minValueEmpiric, maxValueEmpiric);
    }
}
