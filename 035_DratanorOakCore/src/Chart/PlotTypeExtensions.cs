/*
 * Answers two yes-or-no questions about a PlotType: whether its numeric value falls in a fixed
 * range, and whether it is one of two line plot kinds.
 */
using System.Runtime.CompilerServices;


namespace Dratanor.Oak.Core.Chart;

public static class PlotTypeExtensions
{
	public static bool IsCombined(this PlotType plotType)
	{
		// The unsigned cast turns 16 to 19 into 0 to 3, so one comparison checks both ends; 15
		// becomes 4294967295 and fails.
		if ((uint)((int)plotType - 16) <= 3u)
		{
			return true;
		}
		return false;
	}

	public static bool SupportsValueCategoryAxis(this PlotType plotType)
	{
		if (plotType == PlotType.LinePlot || plotType == PlotType.LinePlotVertical)
		{
			return true;
		}
		return false;
	}
}
