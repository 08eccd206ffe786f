using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Service for automatically configuring series with data ranges for combined plot types.
/// </summary>
public interface ICombinedPlotSeriesConfigurationService
{
    /// <summary>
    /// Analyzes available data columns and auto-populates secondary series for combined plot types.
    /// </summary>
    /// <param name="chartStructure">The chart structure containing the plot definition.</param>
    /// <param name="pipelineData">The data pipeline containing available columns.</param>
    /// <returns>The chart series with configured secondary series.</returns>
    ImmutableArray<ChartSeriesDefinition> AutoConfigureSecondarySeriesForCombinedPlot(
        ChartStructure chartStructure,
        PipelineData pipelineData);
}
