/*
 * Rescales a stacked connector end to its share of a category's total, for 100% plots.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.Modules;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;

public static class ConnectorComponentModule
{
	/// <summary>
	/// Returns the signed fraction that the same-side values of series up to seriesIndex make of
	/// the category's total magnitude. The incoming value only chooses the side, and it passes
	/// through unchanged when seriesIndex is null or the value is zero. E.g. values +30, +10 and
	/// −20, with series 0 and 1 positive and a positive value, give 40 / 60 ≈ 0.667.
	/// </summary>
	internal static double Adjust100Value(double value, ConnectorResources.Category category, int? seriesIndex)
	{
		if (seriesIndex == null)
		{
			return value;
		}

		var endTotalPositive = category.Values.Where(x => x.Value > 0).Select(x => x.Value!.Value)
			.DefaultIfEmpty(0)
			.Sum();

		var endTotal = Math.Abs(category.Values.Where(x => x.Value < 0).Select(x => x.Value!.Value)
			.DefaultIfEmpty(0).Sum()) + Math.Abs(endTotalPositive);

		double? endSeriesValue = null;

		if (value > 0)
		{
			endSeriesValue = category.Values.Where(x => x.Value > 0 && x.SeriesIndex <= seriesIndex.Value)
				.Select(x => x.Value).Sum();
		}
		else if (value < 0)
		{
			endSeriesValue = category.Values.Where(x => x.Value < 0 && x.SeriesIndex <= seriesIndex.Value)
				.Select(x => x.Value).Sum();
		}

		if (endSeriesValue == null)
		{
			return value;
		}

		var val = Math.Abs(endSeriesValue.Value / endTotal);

		return endSeriesValue >= 0 ? val : -val;
	}
}
