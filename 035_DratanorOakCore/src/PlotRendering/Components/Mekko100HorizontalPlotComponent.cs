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
	private const double c_clippingThreshold = 1e-06;

	public static readonly Mekko100HorizontalPlotComponent Instance = new Mekko100HorizontalPlotComponent();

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
		// The guides run from the bottom of the bounds, through the origin Y, to the top, and they
		// carry the cut-away taken from the space.
		PlotGuides arg = new PlotGuides(bounds.Bottom, horizontalCategoricalPlotSpace.Origo.Y, bounds.Top, PlotCutAway.FromSpace(horizontalCategoricalPlotSpace));
		HorizontalOriginClipper originClipper = HorizontalOriginClipper.Create(arg, plotVectorHorizontal.CategoryAxis, plotVectorHorizontal.OrigoLine, plotVectorHorizontal.AxisBreakColor);
		IPlotArrangeMap plotArrangeMap = vectorPackage.ArrangeMap;
		ValuePointContainerStacked<BarPoint> valuePointContainerStacked = CalculateAllDataPoints(plotVectorHorizontal, horizontalCategoricalPlotSpace);
		// The stacked point map is merged first, so the axis breaks and labels that follow can see
		// the bars.
		plotArrangeMap = plotArrangeMap.Merge(valuePointContainerStacked.ArrangeMap);
		System.Collections.Immutable.ImmutableArray<AxisBreakVisual> axisBreaks = plotVectorHorizontal.GetAxisBreakVisuals();
		IEnumerable<StackedBarSeriesMapElement> barMapElements = valuePointContainerStacked.Series.SelectMany((SeriesData<BarPoint> s) => s.Values.Select((BarPoint bp) => new StackedBarSeriesMapElement(bp, axisBreaks, ChartDirection.Horizontal, originClipper)));
		IPlotArrangeMap other = AxisBreakModule.ArrangeAxisBreaks(barMapElements, horizontalCategoricalPlotSpace, horizontalCategoricalPlotSpace.ValueAxis, ChartDirection.Horizontal, plotVectorHorizontal.GetVisuals());
		plotArrangeMap = plotArrangeMap.Merge(other);
		plotArrangeMap = plotArrangeMap.AddRange(barMapElements);
		plotArrangeMap = plotArrangeMap.Merge(SeriesLabelModule.CreateHorizontalSeriesLabels(valuePointContainerStacked, arg.Origin, axisBreaks));
		plotArrangeMap = FullSeriesLabelModule.CreateFullSeriesLabels(plotArrangeMap, valuePointContainerStacked, plotVectorHorizontal, horizontalCategoricalPlotSpace);
		// Total labels are pushed up only after the series labels exist, so overlaps between them
		// can be resolved.
		plotArrangeMap = SeriesLabelModule.PushTotalLabels(plotArrangeMap, Vector.Up);
		plotArrangeMap = ArrangeAuxiliaries(plotArrangeMap, plotPackage, vectorPackage, valuePointContainerStacked);
		plotArrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(plotArrangeMap, vectorPackage);
		return vectorPackage with
		{
			ArrangeMap = plotArrangeMap
		};
	}

	public (double, double) CalculateMinMax(ICategoricalPlotVector vector)
	{
		// The starting range is -1 to 1, so the result always covers at least the full 100% scale
		// in both directions.
		double max = -1.0;
		double min = 1.0;
		foreach (Category category in vector.Categories)
		{
			var (negative, positive) = PlotComponentResources.CalculateStackedMinMax(category);
			// The stack span is positive minus negative, so each category's ends are expressed as
			// fractions of its own span. Example: -20 and +80 give -0.2 and 0.8.
			double num = positive - negative;
			if (!num.IsCloseTo(0.0))
			{
				max = Math.Max(positive / num, max);
				min = Math.Min(negative / num, min);
			}
			else
			{
				max = Math.Max(1.0, max);
				min = Math.Min(0.0, min);
			}
		}
		return (min, max);
	}

	public static AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
	{
		// The running extremes start at the axis ends in pixels. num and num3 track the bar ends,
		// while num2 and num4 track the label edges.
		double num = (axis.MinValue * axis.Resolution);
		double num2 = num;
		double num3 = (axis.MaxValue * axis.Resolution);
		double num4 = num3;
		foreach (CategoryStacked100 item in vector.Categories.Cast<CategoryStacked100>())
		{
			var (num5, num6) = PlotComponentResources.CalculateStackedMinMax(item);
			// The axis holds shares, so the stack ends are taken as shares of the category's span.
			double span = num6 - num5;
			if (!span.IsCloseTo(0.0))
			{
				num5 /= span;
				num6 /= span;
			}
			// Categories whose stack end lies outside the axis beyond the tolerance add no label
			// room on that side, because their total label is not created.
			if (!(num5 < axis.MinValue - 1e-06))
			{
				double num7 = num5 * axis.Resolution;
				double num8 = LabelRenderingResource.CalculateTotalLabelHeight(item.NegativeTotalChartLabel, 2.0);
				double num9 = num7 - num8;
				num = Math.Min(num, num7);
				num2 = Math.Min(num2, num9);
			}
			if (!(num6 > axis.MaxValue + 1e-06))
			{
				double num10 = (num6 * axis.Resolution);
				double num11 = LabelRenderingResource.CalculateTotalLabelHeight(item.PositiveTotalChartLabel, 2.0);
				double num12 = (num10 + num11);
				num3 = Math.Max(num3, num10);
				num4 = Math.Max(num4, num12);
			}
		}
		foreach (IPlotAuxiliary auxiliary in vector.Auxiliaries)
		{
			if (auxiliary is StackedCagrAuxiliary auxiliary2)
			{
				Dratanor.Oak.Core.Elements.SpacingData val = StackedCagrHorizontalComponent.Instance.CalculateSpacing(auxiliary2, vector, axis);
				num4 = Math.Max(num4, val.Top);
			}
			else if (auxiliary is StackedValueJumpAuxiliary auxiliary3)
			{
				Dratanor.Oak.Core.Elements.SpacingData val2 = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(auxiliary3, vector, axis);
				num4 = Math.Max(num4, val2.Top);
			}
			else if (auxiliary is ValueLineAuxiliary auxiliary4)
			{
				// The value-line spacing result is not used here.
				ValueLineHorizontalComponent.Instance.CalculateSpacing(auxiliary4, vector, axis);
			}
		}
		// The extra space is how far the labels reach past the bars, never less than zero.
		double left = Math.Max(0.0, num - num2);
		double right = Math.Max(0.0, num4 - num3);
		return new AuxiliarySpacing(left, right);
	}

	private Mekko100HorizontalPlotComponent()
	{
	}

	private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints)
	{
		if (!(vectorPackage.PlotVector is ICategoricalPlotVector arg))
		{
			return arrangeMap;
		}
		foreach (IEnumerable<IPlotAuxiliary> item in AuxiliaryModule.OrderAndClusterAuxiliaries(arg))
		{
			IPlotAuxiliary plotAuxiliary = item.FirstOrDefault();
			arrangeMap = ((!(plotAuxiliary is LevelDifferenceAuxiliary plotAuxiliary2)) ? ((!(plotAuxiliary is ValueLineAuxiliary auxiliary)) ? arrangeMap : ValueLineHorizontalComponent.Instance.Arrange(auxiliary, plotPackage, vectorPackage, arrangeMap)) : LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(plotAuxiliary2, plotPackage, vectorPackage, arrangeMap));
		}
		// The container's label map is replaced with the map after the auxiliaries are arranged,
		// so later reads see the auxiliary changes.
		valuePoints.ApplyLabelMapChange((IPlotArrangeMap _) => arrangeMap);
		return arrangeMap;
	}

	private static ValuePointContainerStacked<BarPoint> CalculateAllDataPoints(PlotVectorHorizontal vector, HorizontalCategoricalPlotSpace space)
	{
		ValuePointContainerStacked<BarPoint> valuePointContainerStacked = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
		ICategoryAxis categoryAxis = space.CategoryAxis;
		foreach (CategoryStacked100 item in vector.Categories.Cast<CategoryStacked100>())
		{
			int index = item.Index;
			double valueOrDefault = categoryAxis.GetPosition(index).GetValueOrDefault();
			double valueOrDefault2 = categoryAxis.GetPosition(index + 1).GetValueOrDefault();
			HorizontalCellGuides cellGuides = new HorizontalCellGuides(valueOrDefault, valueOrDefault2, item.Margin);
			// Categories whose cell guides are not valid produce no points and no total labels.
			if (cellGuides.IsValid)
			{
				valuePointContainerStacked = CalculatePointsForCategory(space, item, cellGuides, valuePointContainerStacked);
			}
		}
		return valuePointContainerStacked;
	}

	private static (bool isInsideVisibleBounds, double foot, double length) CalculateDataPointLocation(ChartDataPoint dp, HorizontalCategoricalPlotSpace space, double absoluteValue, double resolution, ValueStack stack)
	{
		if (!dp.DataPoint.HasValue)
		{
			throw new ArgumentException("Cannot calculate location for a point without data", "dp");
		}
		// Each segment's share is its magnitude over the sum of all magnitudes in the category,
		// negatives included; a zero-sum category gets zero-length segments instead of dividing by
		// zero. Example: values 30, -10, 60 give a total of 100, so the -10 segment spans 0.1 of
		// the resolution.
		double num = (absoluteValue.IsCloseTo(0.0) ? 0.0 : (Math.Abs(dp.DataPoint.Value) / absoluteValue));
		double num2 = num * resolution;
		// The foot is the top edge of the rectangle in screen space, where Y grows downward. A
		// positive segment sits above the current positive mark, and a negative one hangs below
		// the negative mark.
		double num3 = ((dp.DataPoint >= 0.0) ? (space.Origo.Y - stack.PositiveMark - num2) : (space.Origo.Y - stack.NegativeMark));
		// The stack is pushed before clipping, so a later segment still starts after the full,
		// unclipped length of this one.
		if (dp.DataPoint >= 0.0)
		{
			stack.Push(num2);
		}
		else
		{
			stack.Push(0.0 - num2);
		}
		bool item = true;
		double bottom = space.Bounds.Bottom;
		double top = space.Bounds.Top;
		// This clips at the bottom edge. The point only stays visible if its foot is still above
		// the bottom.
		if (num3 + num2 > bottom + 1E-06)
		{
			item = num3 < bottom;
			num2 = bottom - num3;
		}
		// This clips at the top edge and moves the foot onto it. If both edges clip, the result of
		// this check decides visibility.
		if (num3 < top - 1E-06)
		{
			item = num3 + num2 > top;
			num2 = num3 + num2 - top;
			num3 = top;
		}
		return (isInsideVisibleBounds: item, foot: num3, length: num2);
	}

	private static ValuePointContainerStacked<BarPoint> CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, CategoryStacked100 category, HorizontalCellGuides cellGuides, ValuePointContainerStacked<BarPoint> container)
	{
		// Absent values count as zero in the total, so they never change any other segment's
		// share.
		double num = category.DataPoints.Sum((ChartDataPoint x) => Math.Abs(x.DataPoint.GetValueOrDefault()));
		double resolution = space.ValueAxis.Resolution;
		ValueStack valueStack = new ValueStack();
		// All bars in a category share the plot category key of the first data point. An empty
		// category falls back to the empty key.
		StructureDimensionKey structureDimensionKey = category.DataPoints.FirstOrDefault()?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;
		foreach (ChartDataPoint dataPoint in category.DataPoints)
		{
			// Points without a value or without a bar style are skipped, and they push nothing
			// onto the stack.
			if (!dataPoint.DataPoint.HasValue || !(dataPoint.Style is BarPlotElementStyle barPlotElementStyle))
			{
				continue;
			}
			var (flag, pointFoot, pointLength) = CalculateDataPointLocation(dataPoint, space, num, resolution, valueStack);
			if (flag)
			{
				double width = StackedModule.GetWidth(barPlotElementStyle.Size, cellGuides.WidthSafe);
				// This centres the bar horizontally in the safe cell area.
				double left = cellGuides.LeftSafe + (cellGuides.RightSafe - cellGuides.LeftSafe - width) / 2.0;
				Rectangle area = new Rectangle(left, pointFoot, width, pointLength);
				SeriesKey seriesKey = dataPoint.TryGetSeriesKey();
				BarPoint data = new BarPoint(area, barPlotElementStyle, dataPoint.Label, dataPoint.CategoryIndex, dataPoint.SeriesIndex, structureDimensionKey, seriesKey, dataPoint.DataPoint.Value, dataPoint.SeriesSyntaxNodePath);
				container.Add(data);
			}
		}
		double minValue = space.ValueAxis.MinValue;
		double maxValue = space.ValueAxis.MaxValue;
		// The marks are converted back to axis units so total labels are placed only when the
		// stack end lies within the axis range, allowing 1e-6 of tolerance.
		double num2 = valueStack.NegativeMark / resolution;
		if (category.NegativeTotalChartLabel != null && num2 > (minValue - 1E-06) && num2 < (maxValue + 1E-06))
		{
			LabelMapElement labelMapElement = StackedModule.CreateHorizontalTotalLabel(category.NegativeTotalChartLabel, num2, space, cellGuides, category.Index, 2.0);
			if (labelMapElement != null)
			{
				container.Add(labelMapElement);
			}
		}
		double num3 = valueStack.PositiveMark / resolution;
		if (category.PositiveTotalChartLabel != null && num3 < (maxValue + 1E-06) && num3 > (minValue - 1E-06))
		{
			LabelMapElement labelMapElement2 = StackedModule.CreateHorizontalTotalLabel(category.PositiveTotalChartLabel, num3, space, cellGuides, category.Index, 2.0);
			if (labelMapElement2 != null)
			{
				container.Add(labelMapElement2);
			}
		}
		return container;
	}
}
