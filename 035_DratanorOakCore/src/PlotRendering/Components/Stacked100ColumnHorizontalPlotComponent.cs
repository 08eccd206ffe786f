/*
 * Lays out a horizontal stacked 100 percent column plot, where bar positions and total-label
 * positions are fractions of each category's total. Arrange is the entry point. It builds bar
 * points through CalculateAllDataPoints and CalculatePointsForCategory, then folds them into the
 * arrange map in a fixed order: axis breaks, axis clipping, series labels, total labels,
 * auxiliaries and auxiliary shapes. Each step gets the map the previous step returned.
 * CalculateAuxiliaryHeight, CalculateAxisBreak and CalculateMinMax answer axis sizing questions
 * from the same normalized category ranges.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class Stacked100ColumnHorizontalPlotComponent
	: IPlotVectorComponent
	  , IAuxiliaryProviderHorizontal
	  , IPlotValueProvider
	  , IAxisBreakProviderHorizontal
{
	/// <summary>
	/// Shared singleton, since the constructor is private. The type keeps no per-plot state, so all
	/// data passes through method arguments.
	/// </summary>
	public static readonly Stacked100ColumnHorizontalPlotComponent Instance = new();

	// if there is no break we just set the clipping threshold as some constant (hacky but works)
	// the value is basically what number seems to be the smallest used for charts, so max precision we can allow
	private const double c_clippingThreshold = 0.000001D;

	Stacked100ColumnHorizontalPlotComponent()
	{
	}

	/// <summary>
	/// Dispatches each cluster of auxiliaries to its horizontal component, threading the arrange
	/// map through every call so later clusters see what earlier ones added.
	/// </summary>
	private IPlotArrangeMap ArrangeAuxiliaries(
		IPlotArrangeMap arrangeMap,
		PlotArrangePackage plotPackage,
		PlotVectorArrangePackage vectorPackage,
		ValuePointContainerStacked<BarPoint> valuePoints
	)
	{
		if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
		{
			return arrangeMap;
		}

		foreach (IEnumerable<IPlotAuxiliary> group in vector.OrderAndClusterAuxiliaries())
		{
			// Only the first auxiliary of a group is handed on. An empty group yields null, which
			// falls to the default arm and leaves the map unchanged.
			IPlotAuxiliary? firstInGroup = group.FirstOrDefault();

			arrangeMap = firstInGroup switch
			{
				LevelDifferenceAuxiliary cagr => LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(
					cagr,
					plotPackage,
					vectorPackage,
					arrangeMap
				),
				ValueLineAuxiliary valueLineAuxiliary => ValueLineHorizontalComponent.Instance.Arrange(
					valueLineAuxiliary,
					plotPackage,
					vectorPackage,
					arrangeMap
				),
				ConnectorAuxiliary connectorAuxiliary => ConnectorHorizontalComponent.Instance.Arrange(
					connectorAuxiliary,
					vectorPackage,
					valuePoints,
					arrangeMap
				),
				_ => arrangeMap
			};
		}

		return arrangeMap;
	}

	/// <summary>
	/// Walks the categories in order and collects all bar points, plus the clipping state gathered
	/// while locating them.
	/// </summary>
	private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculateAllDataPoints(
		HorizontalCategoricalPlotSpace space,
		IMatrixInfoProvider info,
		PlotVectorHorizontal vector
	)
	{
		var valuePointContainer = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
		var clippingTracker = new ClippingTracker();

		// Cast throws if any category is not a CategoryStacked100.
		foreach (var category in vector.Categories.Cast<CategoryStacked100>())
		{
			int index = category.Index;
			int span = category.ChartDirectionSpan;
			double left = info.GetColumnLeft(index);
			// A category spanning several columns covers all of them. For example, index 2 with
			// span 3 sums the widths of columns 2, 3 and 4.
			double width = Enumerable.Range(index, span).Sum(x => info.GetColumnWidth(x));
			double right = left + width;

			var baseCellGuides = new HorizontalCellGuides(left, right, category.Margin);
			// A category whose guides are invalid is skipped entirely, so it gets neither bars nor
			// total labels.
			if (!baseCellGuides.IsValid)
			{
				continue;
			}

			(valuePointContainer, clippingTracker) = CalculatePointsForCategory(
				space,
				category,
				valuePointContainer,
				baseCellGuides,
				clippingTracker
			);
		}

		return (valuePointContainer, clippingTracker);
	}

	/// <summary>
	/// Builds one category's bars bottom to top through a shared ValueStack, then adds the negative
	/// and positive total labels when their marks lie on the visible axis.
	/// </summary>
	private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculatePointsForCategory(
		HorizontalCategoricalPlotSpace space,
		CategoryStacked100 category,
		ValuePointContainerStacked<BarPoint> container,
		HorizontalCellGuides cellGuides,
		ClippingTracker clippingTracker
	)
	{
		// The total uses absolute values, so for 30, -10 and 60 it is 100. Null values count as 0.
		double totalValue = category.DataPoints.Sum(x => Math.Abs(x.DataPoint ?? 0));
		var valueStack = new ValueStack();

		var firstPoint = category.DataPoints.FirstOrDefault();
		// An empty category has no first point and falls back to the empty key.
		var plotCategoryKey = firstPoint?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;

		foreach (var dataPoint in category.DataPoints)
		{
			// Points with no value or a non-bar style are never pushed, so they do not shift the
			// bars after them.
			if (!dataPoint.DataPoint.HasValue || dataPoint.Style is not BarPlotElementStyle barStyle)
			{
				continue;
			}

			(bool isVisible, double stackPosition, double itemHeight) = Stacked100Module.CalculateDataPointLocation(
				dataPoint,
				totalValue,
				valueStack,
				space,
				clippingTracker
			);

			if (!isVisible)
			{
				valueStack.Push(dataPoint.DataPoint.Value);
				continue;
			}

			double width = barStyle.Size.GetWidth(cellGuides.WidthSafe);
			// Centers the bar in the safe area. For example, LeftSafe 10, RightSafe 50 and width
			// 20 give left = 10 + (40 - 20) / 2 = 20.
			double left = cellGuides.LeftSafe + (cellGuides.RightSafe - cellGuides.LeftSafe - width) / 2;
			var bounds = new Rectangle(left, stackPosition, width, itemHeight);

			var seriesKey = dataPoint.TryGetSeriesKey();
			var barPoint = new BarPoint(
				bounds,
				barStyle,
				dataPoint.Label,
				dataPoint.CategoryIndex,
				dataPoint.SeriesIndex,
				plotCategoryKey,
				seriesKey,
				dataPoint.DataPoint.Value,
				dataPoint.SeriesSyntaxNodePath
			);

			container.Add(barPoint);
			// A visible point is pushed after its bar is made, so the next point stacks on it. Hidden
			// points are pushed before they are skipped, so they still move later bars.
			valueStack.Push(dataPoint.DataPoint.Value);
		}

		double min = space.ValueAxis.MinValue;
		double max = space.ValueAxis.MaxValue;

		// The mark is a fraction of the total, in the same units as the axis limits. If totalValue
		// is 0, the division gives NaN or infinity, and the range checks below fail, so no label
		// is added.
		double lowerMark = valueStack.NegativeMark / totalValue;
		if (
			category.NegativeTotalChartLabel is not null
			&& lowerMark > (min - c_clippingThreshold)
			&& lowerMark < (max + c_clippingThreshold)
		)
		{
			var totalLabel = StackedModule.CreateHorizontalTotalLabel(
				category.NegativeTotalChartLabel,
				lowerMark,
				space,
				cellGuides,
				category.Index
			);

			if (totalLabel is not null)
			{
				container.Add(totalLabel);
			}
		}

		double upperMark = valueStack.PositiveMark / totalValue;
		if (
			category.PositiveTotalChartLabel is not null
			&& upperMark < (max + c_clippingThreshold)
			&& upperMark > (min - c_clippingThreshold)
		)
		{
			var totalLabel = StackedModule.CreateHorizontalTotalLabel(
				category.PositiveTotalChartLabel,
				upperMark,
				space,
				cellGuides,
				category.Index
			);

			if (totalLabel is not null)
			{
				container.Add(totalLabel);
			}
		}

		return (container, clippingTracker);
	}

	public PlotVectorArrangePackage Arrange(
		PlotArrangePackage plotPackage,
		PlotVectorArrangePackage vectorPackage
	)
	{
		// Any other space or vector type leaves the package as it came.
		if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
		{
			return vectorPackage;
		}

		if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
		{
			return vectorPackage;
		}

		var plot = plotPackage.Plot;
		var guides = new PlotGuides(
			space.Bounds.Height,
			space.Origo.Y,
			space.Bounds.Top,
			PlotCutAway.FromSpace(space)
		);

		var info = plotPackage.Info;
		var originClipper = HorizontalOriginClipper.Create(
			guides,
			vector.CategoryAxis,
			vector.OrigoLine,
			vector.AxisBreakColor
		);

		var builder = vectorPackage.ArrangeMap;

		// Calculate points
		var (valuePoints, clippingTracker) = CalculateAllDataPoints(space, info, vector);
		// Points are computed before anything else, because every later step reads valuePoints or
		// the elements merged here.
		builder = builder.Merge(valuePoints.ArrangeMap);

		// Generate mapping
		var axisBreaks = vector.GetAxisBreakVisuals();
		// This is a deferred LINQ query, so AddRange and AxisBreakModule each enumerate it and
		// construct their own map elements.
		var mapElements = valuePoints.Series.SelectMany(s => s.Values.Select(bp => new StackedBarSeriesMapElement(
			bp,
			axisBreaks,
			ChartDirection.Horizontal,
			originClipper
		)));
		builder = builder.AddRange(mapElements);

		// Axis break arrangement
		var breakMap = AxisBreakModule.ArrangeAxisBreaks(
			mapElements,
			space,
			space.ValueAxis,
			ChartDirection.Horizontal,
			vector.GetVisuals()
		);
		builder = builder.Merge(breakMap);

		// Axis clipping
		builder = vector.ArrangeAxisClipping(builder, clippingTracker, space.Bounds);

		// Series labels
		var seriesLabelMap = SeriesLabelModule.CreateHorizontalSeriesLabels(
			valuePoints,
			space.Origo.Y,
			axisBreaks
		);
		builder = builder.Merge(seriesLabelMap);

		// Full Series labels
		builder = FullSeriesLabelModule.CreateFullSeriesLabels(builder, valuePoints, vector, space);
		// Moves total labels upward, after full-series labels are placed.
		builder = SeriesLabelModule.PushTotalLabels(builder, Vector.Up);

		// Auxiliaries
		builder = ArrangeAuxiliaries(builder, plotPackage, vectorPackage, valuePoints);

		// Auxiliary shapes
		builder = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(builder, vectorPackage);

		// Returns a copy of the package with the new map; the incoming package is not changed.
		return vectorPackage with { ArrangeMap = builder };
	}

	/// <summary>
	/// Returns how far total labels and stacked auxiliaries reach beyond the scaled axis range,
	/// below it (before) and above it (after).
	/// </summary>
	public AuxiliarySpacing CalculateAuxiliaryHeight(
		PlotVectorHorizontal vector,
		IValueAxis axis
	)
	{
		double min = 0D;
		double negativeTotalMin = 0D;
		double max = 0D;
		double positiveTotalMax = 0D;

		// Both the data extremes and the label extremes start at the axis limits in scaled units,
		// so the result is never negative.
		min = negativeTotalMin = axis.MinValue * axis.Resolution;
		max = positiveTotalMax = axis.MaxValue * axis.Resolution;

		foreach (CategoryStacked100 category in vector.Categories.Cast<CategoryStacked100>())
		{
			var (rawMin, rawMax) = category.CalculateStackedMinMax();
			double span = rawMax - rawMin;
			// Normalizes by the stacked span. For example, raw -20 and 60 give -0.25 and 0.75. A
			// near-zero span is treated as 0 to 1.
			var (catMin, catMax) = span.IsCloseTo(0) ? (0d, 1d) : (rawMin / span, rawMax / span);

			// Label heights count only for categories whose lower end lies on the axis, allowing
			// for the small tolerance.
			if (catMin >= axis.MinValue - c_clippingThreshold)
			{ // above the negative limit
				double catMinScaled = catMin * axis.Resolution;
				double negativeTotalHeight = LabelRenderingResource.CalculateTotalLabelHeight(
					category.NegativeTotalChartLabel
				);

				double negativeTotalMinScaled = catMinScaled - negativeTotalHeight;

				min = Math.Min(min, catMinScaled);
				negativeTotalMin = Math.Min(negativeTotalMin, negativeTotalMinScaled);
			}

			if (catMax <= axis.MaxValue + c_clippingThreshold)
			{ // below the positive limit
				double catMaxScaled = catMax * axis.Resolution;
				double positiveTotalHeight = LabelRenderingResource.CalculateTotalLabelHeight(
					category.PositiveTotalChartLabel
				);

				double positiveTotalMaxScaled = catMaxScaled + positiveTotalHeight;

				max = Math.Max(max, catMaxScaled);
				positiveTotalMax = Math.Max(positiveTotalMax, positiveTotalMaxScaled);
			}
		}

		foreach (var auxiliary in vector.Auxiliaries)
		{
			switch (auxiliary)
			{
				// Stacked CAGR and value-jump auxiliaries can only raise the upper extent.
				case StackedCagrAuxiliary cagr:
					var cagrSpacing = StackedCagrHorizontalComponent.Instance.CalculateSpacing(cagr, vector, axis);
					positiveTotalMax = Math.Max(positiveTotalMax, cagrSpacing.Top);
					break;
				case StackedValueJumpAuxiliary jump:
					var jumpSpacing = StackedValueJumpHorizontalComponent.Instance.CalculateSpacing(jump, vector, axis);
					positiveTotalMax = Math.Max(positiveTotalMax, jumpSpacing.Top);
					break;
				case ValueLineAuxiliary valueLineAuxiliary:
					var valueLineSpacing = ValueLineHorizontalComponent.Instance.CalculateSpacing(
						valueLineAuxiliary,
						vector,
						axis
					);
					break;
				default:
					break;
			}
		}

		// For example, axis max 1 at resolution 200 gives max 200. A category reaching 1 with a
		// 15-unit positive total label gives positiveTotalMax 215, so after is 15.
		double before = Math.Max(0, min - negativeTotalMin);
		double after = Math.Max(0, positiveTotalMax - max);

		return new(before, after);
	}

	public AxisBreak? CalculateAxisBreak(
		PlotVectorHorizontal vector,
		double resolution,
		IMatrixInfoProvider matrixInfoProvider,
		double dataMinValue,
		double dataMaxValue
	)
	{
		// First throws when the vector has no axis breaks. Only the first break is considered, and
		// only in Manual mode does it produce a result; any other mode returns null.
		var axisBreak = vector.AxisBreaks.First();
		if (axisBreak.State == AxisBreakMode.Manual)
		{
			double minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(
				matrixInfoProvider,
				vector.Categories,
				axisBreak,
				ChartDirection.Horizontal
			);

			// OfType drops categories of other types here, unlike the Cast used elsewhere in this
			// class.
			var categories = vector.Categories
				.OfType<CategoryStacked100>()
				.ToImmutableArray();

			return DefaultAxisBreakResolver.Resolve(
				categories,
				axisBreak,
				resolution,
				minimumSize,
				dataMinValue,
				dataMaxValue
			);
		}

		return null;
	}

	/// <summary>
	/// Calculates the minimum and maximum value in all categories in this plot vector.
	/// </summary>
	/// <param name="vector">
	/// The plot vector.
	/// </param>
	/// <returns>
	/// A tuple containing the minimum and maximum values across all categories in the vector.
	/// </returns>
	public (double minValue, double maxValue) CalculateMinMax(
		ICategoricalPlotVector vector
	)
	{
		// Starting at -1 and 1 means an empty vector returns (1, -1), with min above max.
		double max = -1D;
		double min = 1D;

		foreach (var category in vector.Categories)
		{
			var (catMin, catMax) = category.CalculateStackedMinMax();

			// Each category is scaled by its own span. For example, -20 and 60 give a span of 80,
			// so min is -0.25 and max is 0.75.
			double total = (catMax - catMin);
			if (!total.IsCloseTo(0))
			{
				max = Math.Max(catMax / total, max);
				min = Math.Min(catMin / total, min);
			}
			else
			{
				// A near-zero span widens the range to at least 0 to 1.
				max = Math.Max(1, max);
				min = Math.Min(0, min);
			}
		}

		return (min, max);
	}
}
