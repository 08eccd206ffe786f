/*
 * Adds one connector line between two bar categories of a vertical categorical plot to an arrange
 * map. Arrange checks the plot space and vector, builds category data from the bar value points,
 * and picks an arranging routine by waterfall flow direction, using the north-to-south routine for
 * ordinary charts. Each routine computes a stacked value at both ends, maps it through the plot
 * space and returns the map with one ConnectorMapElement added, or the input map unchanged when a
 * category, series or position is missing or clipped. The class holds no state and is reached
 * through its shared instance.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.Modules;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ConnectorVerticalComponent
{
	public static readonly ConnectorVerticalComponent Instance = new();

	#region Private Methods

	/// <summary>
	/// The private constructor keeps Instance as the only object.
	/// </summary>
	private ConnectorVerticalComponent() {}

	private IPlotArrangeMap ArrangeNorthToSouth(ConnectorAuxiliary auxiliary, IPlotArrangeMap arrangeMap, ImmutableArray<ConnectorResources.Category> categories, VerticalCategoricalPlotSpace space, PlotKind plotKind)
	{
		var fromCat = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.FromCategoryIndex);
		var toCat = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.ToCategoryIndex);
		// A category without values has no bar bounds to attach to, so no connector is drawn.
		if (fromCat is null || toCat is null || !fromCat.Values.Any() || !toCat.Values.Any())
		{
			return arrangeMap;
		}

		double from;
		if (auxiliary.FromSeriesIndex is null)
		{
			from = fromCat.SumLineValue;
		}
		else
		{
			// The series index must be below the value count; otherwise the map is returned
			// unchanged.
			if (fromCat.Values.Count() <= auxiliary.FromSeriesIndex)
			{
				return arrangeMap;
			}

			var fromCatSeriesValue = fromCat.Values.Where(x => x.SeriesIndex == auxiliary.FromSeriesIndex).Select(x => x.Value).FirstOrDefault();
			if (fromCatSeriesValue is null)
			{
				return arrangeMap;
			}

			// The end sits at the top of the stack on the selected series' own side of zero. For
			// example, with series 0..2 valued 3, -2 and 5 and index 2, the positive values up to
			// it give 3 + 5 = 8, plus Offset.
			if (fromCatSeriesValue >= 0)
			{
				from = fromCat.Offset + fromCat.Values.Where(x => x.Value > 0 && x.SeriesIndex <= auxiliary.FromSeriesIndex)
					.Sum(x => x.Value ?? 0);
			}
			else
			{
				from = fromCat.Offset + fromCat.Values.Where(x => x.Value < 0 && x.SeriesIndex <= auxiliary.FromSeriesIndex)
					.Sum(x => x.Value ?? 0);
			}
		}

		double to;
		if (auxiliary.ToSeriesIndex is null)
		{
			to = fromCat.SumLineValue;
		}
		else
		{
			if (toCat.Values.Count() <= auxiliary.ToSeriesIndex)
			{
				return arrangeMap;
			}

			var toCatSeriesValue = toCat.Values.Where(x => x.SeriesIndex == auxiliary.ToSeriesIndex).Select(x => x.Value).FirstOrDefault();
			if (toCatSeriesValue is null)
			{
				return arrangeMap;
			}

			if (toCatSeriesValue > 0)
			{
				to = toCat.Offset + toCat.Values.Where(x => x.Value > 0 && x.SeriesIndex <= auxiliary.ToSeriesIndex)
					.Sum(x => x.Value ?? 0);
			}
			else
			{
				to = toCat.Offset + toCat.Values.Where(x => x.Value < 0 && x.SeriesIndex <= auxiliary.ToSeriesIndex)
					.Sum(x => x.Value ?? 0);
			}
		}

		// For 100% plot kinds both stacked values are rescaled by the shared module before
		// positioning.
		if (plotKind.Is100Kind())
		{
			from = ConnectorComponentModule.Adjust100Value(from, fromCat, auxiliary.FromSeriesIndex);
			to = ConnectorComponentModule.Adjust100Value(to, toCat, auxiliary.ToSeriesIndex);
		}

		var (fromValue, fromClippedLocation) = space.ValueClippedPosition(from);
		var (toValue, toClippedLocation) = space.ValueClippedPosition(to);
		// An endpoint outside the visible value range would draw a connector to a clipped
		// position, so it is dropped instead.
		if ((fromClippedLocation != ClippingLocation.None) || (toClippedLocation != ClippingLocation.None))
		{
			return arrangeMap;
		}

		// The first value's bounds give the bar edge on the other axis: the bottom edge at the
		// start and the top edge at the end.
		var fromBarHeight = fromCat.Values.First().Bounds.Bottom;
		var toBarHeight = toCat.Values.First().Bounds.Top;

		var element = new ConnectorMapElement(
			new(fromValue, fromBarHeight),
			new(toValue, toBarHeight),
			auxiliary.ZOrder,
			auxiliary.LineDashStyle,
			auxiliary.LineThickness,
			auxiliary.Color,
			auxiliary.Path);

		return arrangeMap.Add(element);
	}

	private IPlotArrangeMap ArrangeSouthToNorth(ConnectorAuxiliary auxiliary, IPlotArrangeMap arrangeMap, ImmutableArray<ConnectorResources.Category> categories, VerticalCategoricalPlotSpace space)
	{
		var fromCat = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.FromCategoryIndex);
		var toCat = categories.FirstOrDefault(x => x.CategoryIndex == auxiliary.ToCategoryIndex);
		if (fromCat is null || toCat is null || !fromCat.Values.Any() || !toCat.Values.Any())
		{
			return arrangeMap;
		}

		double from;
		if (auxiliary.FromSeriesIndex is null)
		{
			from = toCat.SumLineValue;
		}
		else
		{
			if (fromCat.Values.Count() <= auxiliary.FromSeriesIndex)
			{
				return arrangeMap;
			}

			// Unlike the north-to-south routine, this adds the first index + 1 values whatever
			// their sign, with null as 0. For values 3, -2 and 5 and index 1 this gives 3 + (-2) =
			// 1, plus Offset.
			from = fromCat.Offset + fromCat.Values.Take((int)(auxiliary.FromSeriesIndex + 1)).Sum(x => x.Value ?? 0);
		}

		double to;
		if (auxiliary.ToSeriesIndex is null)
		{
			to = toCat.SumLineValue;
		}
		else
		{
			if (toCat.Values.Count() <= auxiliary.ToSeriesIndex)
			{
				return arrangeMap;
			}

			to = toCat.Offset + toCat.Values.Take((int)(auxiliary.ToSeriesIndex + 1)).Sum(x => x.Value ?? 0);
		}

		var (fromValue, fromClippedLocation) = space.ValueClippedPosition(from);
		var (toValue, toClippedLocation) = space.ValueClippedPosition(to);
		if ((fromClippedLocation != ClippingLocation.None) || (toClippedLocation != ClippingLocation.None))
		{
			return arrangeMap;
		}

		var fromBarBottom = fromCat.Values.First().Bounds.Bottom;
		var toBarTop = toCat.Values.First().Bounds.Top;

		var element = new ConnectorMapElement(
			new(fromValue, fromBarBottom),
			new(toValue, toBarTop),
			auxiliary.ZOrder,
			auxiliary.LineDashStyle,
			auxiliary.LineThickness,
			auxiliary.Color,
			auxiliary.Path);

		return arrangeMap.Add(element);
	}

	#endregion

	#region Public Methods

	public IPlotArrangeMap Arrange(ConnectorAuxiliary auxiliary, PlotVectorArrangePackage vectorPackage, IValuePointContainer<BarPoint> valuePoints, IPlotArrangeMap arrangeMap, bool waterfall = false)
	{
		// Other plot spaces or vector kinds are not handled here and leave the map unchanged.
		if (vectorPackage.Space is not VerticalCategoricalPlotSpace space)
		{
			return arrangeMap;
		}

		if (vectorPackage.PlotVector is not PlotVectorVertical vector)
		{
			return arrangeMap;
		}

		if (waterfall)
		{
			// A waterfall vector must carry a flow direction, so a missing one throws instead of
			// returning.
			if (vector.WaterfallDirection is not { } waterfallDirection)
			{
				throw new InvalidOperationException($"Plot vector is missing the waterfall direction attribute.");
			}

			var waterfallCategories = vector.Categories.OfType<WaterfallCategory>().ToImmutableArray();
			var categories = ConnectorResources.GetAsCategories(valuePoints, waterfallCategories);
			// A direction other than these two adds no connector and returns the map as passed in.
			switch (waterfallDirection)
			{
				case ChartFlowDirection.LeftToRight:
					arrangeMap = ArrangeNorthToSouth(auxiliary, arrangeMap, categories, space, vectorPackage.PlotVector.PlotKind);
					break;
				case ChartFlowDirection.RightToLeft:
					arrangeMap = ArrangeSouthToNorth(auxiliary, arrangeMap, categories, space);
					break;
			}
		}
		else
		{
			// Ordinary charts take only plain Category entries from the vector.
			var vectorCategories = vector.Categories.OfType<Category>().ToImmutableArray();
			var categories = ConnectorResources.GetAsCategories(valuePoints, vectorCategories);
			arrangeMap = ArrangeNorthToSouth(auxiliary, arrangeMap, categories, space, vectorPackage.PlotVector.PlotKind);
		}

		return arrangeMap;
	}

	#endregion
}
