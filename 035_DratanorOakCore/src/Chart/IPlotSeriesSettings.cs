namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Per-series settings of a plot definition, such as drawing a series of a bar plot as a line.
/// </summary>
public interface IPlotSeriesSettings : IEquatable<IPlotSeriesSettings>
{
}
