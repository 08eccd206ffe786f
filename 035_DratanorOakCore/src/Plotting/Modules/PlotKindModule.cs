/*
 * Groups PlotKind values into families by pattern matching: 100% stacked kinds including Mekko100,
 * area kinds, Mekko kinds and waterfall kinds. Only Is100Kind and IsMekko are extension methods.
 */
namespace Dratanor.Oak.Core.Plotting.Modules
{
	public static class PlotKindModule
	{
		public static bool Is100Kind(this PlotKind plotKind)
		{
			return plotKind == PlotKind.Stacked100Column || plotKind is PlotKind.Stacked100Bar or PlotKind.Stacked100AreaPlot or PlotKind.Mekko100;
		}

		public static bool IsArea(PlotKind plotKind)
		{
			return plotKind is PlotKind.AreaPlot or PlotKind.Stacked100AreaPlot;
		}

		public static bool IsMekko(this PlotKind plotKind)
		{
			return plotKind is PlotKind.Mekko or PlotKind.Mekko100;
		}

		public static bool IsWaterfall(PlotKind plotKind)
		{
			return plotKind is PlotKind.Waterfall or PlotKind.WaterfallFlex;
		}
	}
}
