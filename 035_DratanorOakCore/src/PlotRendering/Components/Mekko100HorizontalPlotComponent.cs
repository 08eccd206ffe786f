/*
 * Lays out a 100%-stacked bar plot whose categories are cells along a category axis. In each cell,
 * bars stack from the origin line so that the absolute values of a category together fill one axis
 * unit. Arrange turns each category into clipped bar rectangles and total labels. It then merges
 * axis breaks, series labels, auxiliaries and auxiliary shapes into the arrange map, with each
 * step reading the map built by the steps before it. CalculateMinMax and CalculateAuxiliaryHeight
 * work on the same share scale, giving the value range and the room that total labels and
 * auxiliaries need beyond the bar ends.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class Mekko100HorizontalPlotComponent : IPlotVectorComponent, IPlotValueProvider
{
	/// <summary>
	/// Tolerance so that a stack end or total sitting on an axis limit, up to rounding, still
	/// counts as inside.
	/// </summary>
	private const double c_clippingThreshold = 1e-06;

	/// <summary>
	/// Shared stateless instance; the constructor is private, so callers use this.
	/// </summary>
	public static readonly Mekko100HorizontalPlotComponent Instance = new Mekko100HorizontalPlotComponent();

	/// <summary>
	/// Leaves the package unchanged unless both the space and the vector are the horizontal
	/// categorical kinds; otherwise it returns a copy of the package with the rebuilt arrange map.
	/// </summary>
	public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
	{
		if (!(vectorPackage.Space is HorizontalCategoricalPlotSpace horizontalCategoricalPlotSpace))
		{
			return vectorPackage;
		}

		if (!(vectorPackage.PlotVector is PlotVectorHorizontal plotVectorHorizontal))
		{
			return vectorPackage;
		}

		Rectangle bounds = horizontalCategoricalPlotSpace.Bounds;
		// The guides span the plot bottom, the origin line and the top, and are handed to the
		// origin clipper and the series labels.
		PlotGuides guides = new PlotGuides(bounds.Bottom, horizontalCategoricalPlotSpace.Origo.Y, bounds.Top, PlotCutAway.FromSpace(horizontalCategoricalPlotSpace));
		HorizontalOriginClipper originClipper = HorizontalOriginClipper.Create(guides, plotVectorHorizontal.CategoryAxis, plotVectorHorizontal.OrigoLine, plotVectorHorizontal.AxisBreakColor);
		IPlotArrangeMap plotArrangeMap = vectorPackage.ArrangeMap;
		ValuePointContainerStacked<BarPoint> valuePointContainerStacked = CalculateAllDataPoints(plotVectorHorizontal, horizontalCategoricalPlotSpace);
		plotArrangeMap = plotArrangeMap.Merge(valuePointContainerStacked.ArrangeMap);
		System.Collections.Immutable.ImmutableArray<AxisBreakVisual> axisBreaks = plotVectorHorizontal.GetAxisBreakVisuals();
		// One map element per bar point across all series, each carrying the axis breaks and the
		// origin clipper.
		IEnumerable<StackedBarSeriesMapElement> barMapElements = valuePointContainerStacked.Series.SelectMany((SeriesData<BarPoint> s) => s.Values.Select((BarPoint bp) => new StackedBarSeriesMapElement(bp, axisBreaks, ChartDirection.Horizontal, originClipper)));
		IPlotArrangeMap axisBreakMap = AxisBreakModule.ArrangeAxisBreaks(barMapElements, horizontalCategoricalPlotSpace, horizontalCategoricalPlotSpace.ValueAxis, ChartDirection.Horizontal, plotVectorHorizontal.GetVisuals());
		plotArrangeMap = plotArrangeMap.Merge(axisBreakMap);
		plotArrangeMap = plotArrangeMap.AddRange(barMapElements);
		plotArrangeMap = plotArrangeMap.Merge(SeriesLabelModule.CreateHorizontalSeriesLabels(valuePointContainerStacked, guides.Origin, axisBreaks));
		plotArrangeMap = FullSeriesLabelModule.CreateFullSeriesLabels(plotArrangeMap, valuePointContainerStacked, plotVectorHorizontal, horizontalCategoricalPlotSpace);
		plotArrangeMap = SeriesLabelModule.PushTotalLabels(plotArrangeMap, Vector.Up);
		plotArrangeMap = ArrangeAuxiliaries(plotArrangeMap, plotPackage, vectorPackage, valuePointContainerStacked);
		plotArrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(plotArrangeMap, vectorPackage);
		return vectorPackage with
		{
			ArrangeMap = plotArrangeMap
		};
	}

	/// <summary>
	/// Returns the lowest and highest stack ends as shares of each category's span, so stacks of
	/// -20 and 60 give a span of 80 and a result of (-0.25, 0.75). Max starts at -1 and min at 1,
	/// so the first category sets both. A category with zero span counts as (0, 1), and with no
	/// categories the result stays (1, -1).
	/// </summary>
	public (double, double) CalculateMinMax(ICategoricalPlotVector vector)
	{
		double max = -1.0;
		double min = 1.0;
		foreach (Category category in vector.Categories)
		{
			var (negative, positive) = PlotComponentResources.CalculateStackedMinMax(category);
			double span = positive - negative;
			if (!span.IsCloseTo(0.0))
			{
				max = Math.Max(positive / span, max);
				min = Math.Min(negative / span, min);
			}
			else
			{
				max = Math.Max(1.0, max);
				min = Math.Min(0.0, min);
			}
		}
		return (min, max);
	}

	/// <summary>
	/// Returns how far, in pixels, the total labels reach below the lowest bar end and above the
	/// highest bar end, with the top raised by the top spacing of CAGR and value jump auxiliaries.
	/// With axis max 1 and resolution 200, a stack ending at share 1 with a 14-pixel label gives
	/// barMax 200, labelMax 214 and a right spacing of 14.
	/// </summary>
	public static AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
	{
		// The running extremes start at the axis ends in pixels. barMin and barMax track the bar ends,
		// while labelMin and labelMax track the label edges.
		double barMin = (axis.MinValue * axis.Resolution);
		double labelMin = barMin;
		double barMax = (axis.MaxValue * axis.Resolution);
		double labelMax = barMax;
		foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
		{
			var (negative, positive) = PlotComponentResources.CalculateStackedMinMax(category);
			// The axis holds shares, so the stack ends are taken as shares of the category's span.
			double span = positive - negative;
			if (!span.IsCloseTo(0.0))
			{
				negative /= span;
				positive /= span;
			}
			// A stack end lying below the axis minimum by more than the tolerance is clipped off,
			// so its label takes no room.
			if (!(negative < axis.MinValue - c_clippingThreshold))
			{
				double negativeBarEnd = negative * axis.Resolution;
				double negativeLabelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.NegativeTotalChartLabel, 2.0);
				double negativeLabelEnd = negativeBarEnd - negativeLabelHeight;
				barMin = Math.Min(barMin, negativeBarEnd);
				labelMin = Math.Min(labelMin, negativeLabelEnd);
			}
			if (!(positive > axis.MaxValue + c_clippingThreshold))
			{
				double positiveBarEnd = (positive * axis.Resolution);
				double positiveLabelHeight = LabelRenderingResource.CalculateTotalLabelHeight(category.PositiveTotalChartLabel, 2.0);
				double positiveLabelEnd = (positiveBarEnd + positiveLabelHeight);
				barMax = Math.Max(barMax, positiveBarEnd);
				labelMax = Math.Max(labelMax, positiveLabelEnd);
			}
		}
		foreach (IPlotAuxiliary auxiliary in vector.Auxiliaries)
		{
			if (auxiliary is StackedCagrAuxiliary cagrAuxiliary)
			{
				Dratanor.Oak.Core.Elements.SpacingData cagrSpacing = StackedCagrHorizontalComponent.Instance.CalculateSpacing(cagrAuxiliary, vector, axis);
				labelMax = Math.Max(labelMax, cagrSpacing.Top);
			}
			else if (auxiliary is StackedValueJumpAuxiliary valueJumpAuxiliary)
			{
				Dratanor.Oak.Core.Elements.SpacingData valueJumpSpacing = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(valueJumpAuxiliary, vector, axis);
				labelMax = Math.Max(labelMax, valueJumpSpacing.Top);
			}
			else if (auxiliary is ValueLineAuxiliary valueLineAuxiliary)
			{
				ValueLineHorizontalComponent.Instance.CalculateSpacing(valueLineAuxiliary, vector, axis);
			}
		}
		// Both sides are zero or more, and labels that stay within the bar range add nothing.
		double left = Math.Max(0.0, barMin - labelMin);
		double right = Math.Max(0.0, labelMax - barMax);
		return new AuxiliarySpacing(left, right);
	}

	private Mekko100HorizontalPlotComponent()
	{
	}

	/// <summary>
	/// Only the first auxiliary of each cluster is dispatched, and only the level difference and
	/// value line kinds change the map. Other kinds and empty clusters pass the map through
	/// unchanged.
	/// </summary>
	private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
	{
		if (!(vectorPackage.PlotVector is ICategoricalPlotVector categoricalVector))
		{
			return arrangeMap;
		}
		foreach (IEnumerable<IPlotAuxiliary> cluster in AuxiliaryModule.OrderAndClusterAuxiliaries(categoricalVector))
		{
			IPlotAuxiliary plotAuxiliary = cluster.FirstOrDefault();
			arrangeMap = ((!(plotAuxiliary is LevelDifferenceAuxiliary levelDifferenceAuxiliary)) ? ((!(plotAuxiliary is ValueLineAuxiliary valueLineAuxiliary)) ? arrangeMap : ValueLineHorizontalComponent.Instance.Arrange(valueLineAuxiliary, plotPackage, vectorPackage, arrangeMap)) : LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(levelDifferenceAuxiliary, plotPackage, vectorPackage, arrangeMap));
		}
		// Hands the final map to the value point container for its labels.
		valuePoints.ApplyLabelMapChange((IPlotArrangeMap _) => arrangeMap);
		return arrangeMap;
	}

	/// <summary>
	/// Collects bars and total labels category by category into one container ordered by category.
	/// </summary>
	private static ValuePointContainerStacked<BarPoint> CalculateAllDataPoints(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space)
	{
		ValuePointContainerStacked<BarPoint> valuePointContainerStacked = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
		ICategoryAxis categoryAxis = space.CategoryAxis;
		foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
		{
			int index = category.Index;
			// A cell runs from the axis position of the category index to the position of the next
			// index, and a missing position reads as 0.
			double cellLeft = categoryAxis.GetPosition(index).GetValueOrDefault();
			double cellRight = categoryAxis.GetPosition(index + 1).GetValueOrDefault();
			HorizontalCellGuides cellGuides = new HorizontalCellGuides(cellLeft, cellRight, category.Margin);
			// A category whose cell guides are invalid adds no points and no labels.
			if (cellGuides.IsValid)
			{
				valuePointContainerStacked = CalculatePointsForCategory(space, category, cellGuides, valuePointContainerStacked);
			}
		}
		return valuePointContainerStacked;
	}

	/// <summary>
	/// Places one data point as a segment on the running stack and returns its foot, its length and
	/// whether any of it is visible. The stack is pushed before clipping, so later points stack on
	/// the unclipped length.
	/// </summary>
	private static (bool isInsideVisibleBounds, double foot, double length) CalculateDataPointLocation(ChartDataPoint dp, HorizontalCategoricalPlotSpace space, double absoluteValue, double resolution, ValueStack stack)
	{
		if (!dp.DataPoint.HasValue)
		{
			throw new ArgumentException("Cannot calculate location for a point without data", "dp");
		}
		// This is the point's share of the category's absolute sum. With values 30, -10 and 60 the
		// sum is 100, so 30 gives 0.3 and, at resolution 300, a length of 90. A zero sum gives
		// zero length.
		double share = (absoluteValue.IsCloseTo(0.0) ? 0.0 : (Math.Abs(dp.DataPoint.Value) / absoluteValue));
		double length = share * resolution;
		// The foot is read from the stack marks before this point is pushed. A positive value ends
		// at the origin minus its positive mark and reaches back by its length. A negative value
		// starts at the origin minus the negative mark.
		double foot = ((dp.DataPoint >= 0.0) ? (space.Origo.Y - stack.PositiveMark - length) : (space.Origo.Y - stack.NegativeMark));
		if (dp.DataPoint >= 0.0)
		{
			stack.Push(length);
		}
		else
		{
			stack.Push(0.0 - length);
		}
		bool isInsideVisibleBounds = true;
		double bottom = space.Bounds.Bottom;
		double top = space.Bounds.Top;
		// A segment running past the bottom is cut there, and it counts as visible only if its
		// foot is above the bottom.
		if (foot + length > bottom + c_clippingThreshold)
		{
			isInsideVisibleBounds = foot < bottom;
			length = bottom - foot;
		}
		// A segment whose foot lies before the top is moved to start at the top and shortened, and
		// it counts as visible only if its end lies past the top.
		if (foot < top - c_clippingThreshold)
		{
			isInsideVisibleBounds = foot + length > top;
			length = foot + length - top;
			foot = top;
		}
		return (isInsideVisibleBounds, foot, length);
	}

	/// <summary>
	/// Stacks the category's bar points in data order, then adds total labels at the final stack
	/// marks.
	/// </summary>
	private static ValuePointContainerStacked<BarPoint> CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, CategoryStacked100 category, HorizontalCellGuides cellGuides, ValuePointContainerStacked<BarPoint> container)
	{
		// Null values count as zero in the sum, so they take no share.
		double sum = category.DataPoints.Sum((ChartDataPoint x) => Math.Abs(x.DataPoint.GetValueOrDefault()));
		double resolution = space.ValueAxis.Resolution;
		ValueStack valueStack = new ValueStack();
		// Every point of the category gets the key from the first data point's path, or the empty
		// key if the category has no points.
		StructureDimensionKey structureDimensionKey = category.DataPoints.FirstOrDefault()?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;
		foreach (ChartDataPoint dataPoint in category.DataPoints)
		{
			// Points without a value or with a non-bar style are skipped before stacking, so they
			// don't move the stack.
			if (!dataPoint.DataPoint.HasValue || !(dataPoint.Style is BarPlotElementStyle barPlotElementStyle))
			{
				continue;
			}
			var (isInsideVisibleBounds, pointFoot, pointLength) = CalculateDataPointLocation(dataPoint, space, sum, resolution, valueStack);
			if (isInsideVisibleBounds)
			{
				// The bar is centred in the cell's safe area, with a width derived from its style
				// size.
				double width = StackedModule.GetWidth(barPlotElementStyle.Size, cellGuides.WidthSafe);
				double left = cellGuides.LeftSafe + (cellGuides.RightSafe - cellGuides.LeftSafe - width) / 2.0;
				Rectangle area = new Rectangle(left, pointFoot, width, pointLength);
				SeriesKey seriesKey = dataPoint.TryGetSeriesKey();
				BarPoint data = new BarPoint(area, barPlotElementStyle, dataPoint.Label, dataPoint.CategoryIndex, dataPoint.SeriesIndex, structureDimensionKey, seriesKey, dataPoint.DataPoint.Value, dataPoint.SeriesSyntaxNodePath);
				container.Add(data);
			}
		}
		// The stack marks are turned back into axis units by dividing by the resolution. A total
		// label is added only when its mark lies within the axis range widened by the tolerance,
		// and the module may return no element.
		double minValue = space.ValueAxis.MinValue;
		double maxValue = space.ValueAxis.MaxValue;
		double negativeMark = valueStack.NegativeMark / resolution;
		if (category.NegativeTotalChartLabel != null && negativeMark > (minValue - c_clippingThreshold) && negativeMark < (maxValue + c_clippingThreshold))
		{
			LabelMapElement labelMapElement = StackedModule.CreateHorizontalTotalLabel(category.NegativeTotalChartLabel, negativeMark, space, cellGuides, category.Index, 2.0);
			if (labelMapElement != null)
			{
				container.Add(labelMapElement);
			}
		}
		double positiveMark = valueStack.PositiveMark / resolution;
		if (category.PositiveTotalChartLabel != null && positiveMark < (maxValue + c_clippingThreshold) && positiveMark > (minValue - c_clippingThreshold))
		{
			LabelMapElement labelMapElement2 = StackedModule.CreateHorizontalTotalLabel(category.PositiveTotalChartLabel, positiveMark, space, cellGuides, category.Index, 2.0);
			if (labelMapElement2 != null)
			{
				container.Add(labelMapElement2);
			}
		}
		return container;
	}
}
