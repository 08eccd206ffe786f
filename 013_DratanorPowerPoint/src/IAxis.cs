/*
 * Gives read-only access to one chart axis: border, format, scale limits and major unit,
 * gridlines, tick marks, tick labels and category type.
 */
namespace Dratanor.PowerPoint {
    public interface IAxis {
		IChartBorder Border { get; }

		CategoryType CategoryType { get; }

		IChartFormat Format { get; }

		bool HasMajorGridlines { get; }

		IGridlines MajorGridlines { get; }

		TickMark MajorTickMark { get; }

		double MajorUnit { get; }

		double MaximumScale { get; }

		double MinimumScale { get; }

		ITickLabels TickLabels { get; }
    }
}
