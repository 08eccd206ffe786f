namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// A plot definition that draws a waterfall, whose categories carry a running total.
/// </summary>
public interface IWaterfallPlotDefinition : IPlotDefinition
{
}
