/*
 * Clears the deleted-series list on a chart legend, so afterwards the legend holds no deleted
 * series.
 */
using Dratanor.Oak.Core.DocumentModel;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class ResetLegendSeriesProcess : IProcess<ChartLegendObject, ChartLegendObject>
{
    public ChartLegendObject Resolve(ChartLegendObject input)
    {
        return input.WithDeletedSeries(ImmutableArray<Modification.SeriesKey>.Empty);
    }
}
