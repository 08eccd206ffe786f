using System.Collections.Immutable;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Represents a result from the plot result.
/// </summary>
public class PlotHarvestResult
{
    /// <summary>
    /// Constructs a new instance of the <see cref="PlotHarvestResult"/> class.
    /// </summary>
    /// <param name="plots">The plots in the results.</param>
    public PlotHarvestResult(ImmutableArray<IPlot> plots)
    {
        // ImmutableArray is a struct, so a default array is stored without a check and fails when
        // Plots is enumerated.
        Plots = plots;
    }

    /// <summary>
    /// Gets the plots.
    /// </summary>
    public ImmutableArray<IPlot> Plots { get; }
}
