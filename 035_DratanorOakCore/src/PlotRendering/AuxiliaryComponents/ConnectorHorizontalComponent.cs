/*
 * Draws a connector line between the stacked bars of two categories on a horizontal categorical
 * plot. Arrange checks the space and vector types, turns the bar value points and categories into
 * ConnectorResources categories, and picks a renderer. Waterfall charts follow their flow
 * direction, and other charts always use the left-to-right renderer. Each renderer turns the
 * chosen series into a value sum and maps it to a plot position. It then adds a
 * ConnectorMapElement unless a guard fails or either end is clipped.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.Modules;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;

public sealed class ConnectorHorizontalComponent
{
	public static readonly ConnectorHorizontalComponent Instance = new();

	private ConnectorHorizontalComponent()
	{
	}

	/// <summary>
	/// A null series index uses the category's sum line. Otherwise the end sits at the category
	/// offset plus the values on the same side as the chosen series, counting series indices up to
	/// it. E.g. offset 0, values +5, −3 and +4 for series 0 to 2, with series 2 chosen, give 0 + 5
	/// + 4 = 9.
	/// </summary>
	private IPlotArrangeMap RenderLeftToRight(ConnectorAuxiliary auxiliary, IPlotArrangeMap arrangeMap,
		ImmutableArray<ConnectorResources.Category> categories, HorizontalCategoricalPlotSpace space, PlotKind plotKind)
	{
		var fromCategory = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.FromCategoryIndex);
		var toCategory = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.ToCategoryIndex);

		if (fromCategory == null || toCategory == null || !fromCategory.Values.Any() || !toCategory.Values.Any())
		{
			return arrangeMap;
		}

		double startPosition;
		if (auxiliary.FromSeriesIndex == null)
		{
			startPosition = fromCategory.SumLineValue;
		}
		else
		{
			// A series index at or past the number of values leaves the map unchanged, as does a
			// chosen series with no value.
			if (fromCategory.Values.Count() <= auxiliary.FromSeriesIndex.Value)
			{
				return arrangeMap;
			}

			var fromSeriesValue = fromCategory.Values.Where(x => x.SeriesIndex == auxiliary.FromSeriesIndex.Value)
				.Select(x => x.Value).FirstOrDefault();
			if (fromSeriesValue == null)
			{
				return arrangeMap;
			}

			// A zero start value takes the positive sum here, while on the end side a zero takes
			// the negative sum.
			if (fromSeriesValue >= 0)
			{
				startPosition = fromCategory.Offset + fromCategory.Values
					.Where(x => x.Value > 0 && x.SeriesIndex <= auxiliary.FromSeriesIndex.Value)
					.Sum(x => x.Value!.Value);
			}
			else
			{
				startPosition = fromCategory.Offset + fromCategory.Values
					.Where(x => x.Value < 0 && x.SeriesIndex <= auxiliary.FromSeriesIndex.Value)
					.Sum(x => x.Value!.Value);
			}
		}

		double endPosition;
		if (auxiliary.ToSeriesIndex == null)
		{
			endPosition = fromCategory.SumLineValue;
		}
		else
		{
			if (toCategory.Values.Count() <= auxiliary.ToSeriesIndex.Value)
			{
				return arrangeMap;
			}

			var toSeriesValue =
				toCategory.Values.Where(x => x.SeriesIndex == auxiliary.ToSeriesIndex.Value).Select(x => x.Value)
					.FirstOrDefault();

			if (toSeriesValue == null)
			{
				return arrangeMap;
			}

			if (toSeriesValue > 0)
			{
				endPosition = toCategory.Offset + toCategory.Values
					.Where(x => x.Value > 0 && x.SeriesIndex <= auxiliary.ToSeriesIndex.Value)
					.Sum(x => x.Value!.Value);
			}
			else
			{
				endPosition = toCategory.Offset + toCategory.Values
					.Where(x => x.Value < 0 && x.SeriesIndex <= auxiliary.ToSeriesIndex.Value)
					.Sum(x => x.Value!.Value);
			}
		}

		// For 100% plots both ends become fractions of their category's total before they are
		// mapped to the axis.
		if (plotKind.Is100Kind())
		{
			startPosition = ConnectorComponentModule.Adjust100Value(startPosition, fromCategory,
				auxiliary.FromSeriesIndex);
			endPosition = ConnectorComponentModule.Adjust100Value(endPosition, toCategory, auxiliary.ToSeriesIndex);
		}

		var (startX, state1) = space.ValueClippedPosition(startPosition);
		var (endX, state2) = space.ValueClippedPosition(endPosition);

		// If either end falls outside the value range, no connector is added rather than drawing a
		// cut line.
		if (state1 != ClippingLocation.None || state2 != ClippingLocation.None)
		{
			return arrangeMap;
		}

		// The value position becomes each end's Y. X comes from the right edge of the
		// from-category's first bar and the left edge of the to-category's first bar.
		var barBoundsR = fromCategory.Values.First().Bounds.Right;
		var barBoundsL = toCategory.Values.First().Bounds.Left;

		var element = new ConnectorMapElement(new Point(barBoundsR, startX), new Point(barBoundsL, endX),
			auxiliary.ZOrder, auxiliary.LineDashStyle, auxiliary.LineThickness, auxiliary.Color, auxiliary.Path);
		return arrangeMap.Add(element);
	}

	/// <summary>
	/// Handles right-to-left waterfalls with the same guards, clipping check and bar edges as the
	/// left-to-right renderer, but applies no 100% rescaling.
	/// </summary>
	private IPlotArrangeMap RenderRightToLeft(ConnectorAuxiliary auxiliary, IPlotArrangeMap arrangeMap,
		ImmutableArray<ConnectorResources.Category> categories, HorizontalCategoricalPlotSpace space)
	{
		var fromCategory = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.FromCategoryIndex);
		var toCategory = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.ToCategoryIndex);

		if (fromCategory == null || toCategory == null || !fromCategory.Values.Any() || !toCategory.Values.Any())
		{
			return arrangeMap;
		}

		double startPosition;
		if (auxiliary.FromSeriesIndex == null)
		{
			startPosition = toCategory.SumLineValue;
		}
		else
		{
			if (fromCategory.Values.Count() <= auxiliary.FromSeriesIndex.Value)
			{
				return arrangeMap;
			}

			// Sums the first index+1 values in listed order regardless of sign, counting missing
			// values as zero; e.g. offset 0, values 5, −3 and 4 with index 1 give 0 + 5 − 3 = 2.
			var seriesValues = fromCategory.Values.Take(auxiliary.FromSeriesIndex.Value + 1);

			startPosition = fromCategory.Offset + seriesValues.Sum(x => x.Value.GetValueOrDefault());
		}

		double endPosition;
		if (auxiliary.ToSeriesIndex == null)
		{
			endPosition = toCategory.SumLineValue;
		}
		else
		{
			if (toCategory.Values.Count() <= auxiliary.ToSeriesIndex.Value)
			{
				return arrangeMap;
			}

			// Takes the first index+1 values here, as on the start side.
			var seriesValues = toCategory.Values.Take(auxiliary.ToSeriesIndex.Value + 1);
			endPosition = toCategory.Offset + seriesValues.Sum(x => x.Value.GetValueOrDefault());
		}

		var (startX, state1) = space.ValueClippedPosition(startPosition);
		var (endX, state2) = space.ValueClippedPosition(endPosition);

		if (state1 != ClippingLocation.None || state2 != ClippingLocation.None)
		{
			return arrangeMap;
		}

		var barBoundsR = fromCategory.Values.First().Bounds.Right;
		var barBoundsL = toCategory.Values.First().Bounds.Left;

		var element = new ConnectorMapElement(new Point(barBoundsR, startX), new Point(barBoundsL, endX),
			auxiliary.ZOrder, auxiliary.LineDashStyle, auxiliary.LineThickness, auxiliary.Color, auxiliary.Path);
		return arrangeMap.Add(element);
	}

	public IPlotArrangeMap Arrange(ConnectorAuxiliary auxiliary, PlotVectorArrangePackage vectorPackage,
		ValuePointContainerStacked<BarPoint> valuePoints, IPlotArrangeMap arrangeMap, bool waterfall = false)
	{
		if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
		{
			return arrangeMap;
		}

		if (vectorPackage.PlotVector is not PlotVectorHorizontal hVector)
		{
			return arrangeMap;
		}

		if (waterfall)
		{
			// Waterfall charts must carry a flow direction, and a missing one throws instead of
			// falling back to a default.
			var direction = hVector.WaterfallDirection ??
			                throw new InvalidOperationException(
				                "Plot vector is missing the waterfall direction attribute.");

			var waterfallCategories = hVector.Categories.OfType<WaterfallCategory>().ToImmutableArray();
			var resourceCategories = ConnectorResources.GetAsCategories(valuePoints, waterfallCategories);
			arrangeMap = direction == ChartFlowDirection.LeftToRight
				? RenderLeftToRight(auxiliary, arrangeMap, resourceCategories, space,
					vectorPackage.PlotVector.PlotKind)
				: RenderRightToLeft(auxiliary, arrangeMap, resourceCategories, space);
		}
		else
		{
			// Non-waterfall charts always render left to right, with the plot kind passed so that
			// 100% plots get rescaled.
			var normalCategories = hVector.Categories.OfType<Category>().ToImmutableArray();
			var resourceCategories = ConnectorResources.GetAsCategories(valuePoints, normalCategories);

			arrangeMap = RenderLeftToRight(auxiliary, arrangeMap, resourceCategories, space,
				vectorPackage.PlotVector.PlotKind);
		}

		return arrangeMap;
	}
}
