/*
 * Assigns a settings object to the series whose key matches. It works over a whole array of series
 * definitions, and it also offers an overload for a single series.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetSeriesSettingsProcess : IProcess<ImmutableArray<SeriesDefinition>, ImmutableArray<SeriesDefinition>>
{
    private readonly IPlotSeriesSettings _plotSeriesSettings;
    private readonly SeriesKey _seriesKey;

    public SetSeriesSettingsProcess(SeriesKey seriesKey, IPlotSeriesSettings seriesSettings)
    {
        _seriesKey = seriesKey;
        _plotSeriesSettings = seriesSettings;
    }

    public ImmutableArray<SeriesDefinition> Resolve(ImmutableArray<SeriesDefinition> input)
    {
        // Each element is mapped through the single-series overload in order. Length and order are
        // kept, and an empty array yields an empty array.
        return input.Select(x => Resolve(x)).ToImmutableArray();
    }

    public SeriesDefinition Resolve(SeriesDefinition seriesDefinition)
    {
        // Series with a different key are returned as is. If several series share the key, each of
        // them receives the same settings instance.
        if (seriesDefinition.Key != _seriesKey)
            return seriesDefinition;

        return seriesDefinition.WithSettings(_plotSeriesSettings);
    }
}
