namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// A plot that shows one category at a time, as a pie shows one ring of slices; further categories
/// start hidden.
/// </summary>
public interface ISingleCategoryPlotDefinition : IPlotDefinition
{
}
