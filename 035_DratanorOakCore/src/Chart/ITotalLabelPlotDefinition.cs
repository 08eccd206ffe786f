/*
 * Adds a total label placement to a plot definition; its With method returns this narrower
 * interface.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Chart;

public interface ITotalLabelPlotDefinition : IPlotDefinition
{
    ILabelPlacement TotalLabelPlacement { get; }
    ITotalLabelPlotDefinition WithTotalLabelPlacement(ILabelPlacement labelPlacement);
}
