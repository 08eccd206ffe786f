/*
 * Exposes a chart's axes, chart and plot areas, groups and series; ChartType is the only settable
 * member.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint {
	public interface IChart {
		IAxisCollection Axes { get; }

		IChartArea ChartArea { get; }

		IChartGroups ChartGroups { get; }

		ChartType ChartType { get; set; }

		IPlotArea PlotArea { get; }

		ISeriesCollection SeriesCollection { get; }
    }
}
