using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Bakes the series the data gives the chart structure and draws the last of them as a line over
/// the others, so a new combined chart shows bars with one line. A single series stays a bar, as a
/// combined chart whose series are all lines reads as a line chart.
/// </summary>
public sealed class CombinedPlotSeriesConfigurationService : ICombinedPlotSeriesConfigurationService
{
    public ImmutableArray<ChartSeriesDefinition> AutoConfigureSecondarySeriesForCombinedPlot(
        ChartStructure chartStructure,
        PipelineData pipelineData)
    {
        var snapshot = chartStructure.GetSnapshot(pipelineData);
        var series = snapshot.PlotDefinition.Series.Items
            .Select(snapshot.Bake)
            .ToImmutableArray();

        if (series.Length < 2)
        {
            return series;
        }

        var secondary = series[^1];
        return series.SetItem(series.Length - 1, secondary with { Settings = CombineAsLinePlotSeriesSettings.Create() });
    }
}
