/*
 * Rebuilds a chart's series list by walking the snapshot's current plot series in order and
 * splicing the definitions stored under each series key around that series. Every resulting
 * definition is then baked through the snapshot, and the array is handed to the original
 * structure's WithSeries.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using static Dratanor.Oak.Core.DocumentModel.ChartStructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables.Dimensions;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class InsertChartSeriesProcess(ImmutableDictionary<SeriesKey, ImmutableArray<SeriesDefinition>> series,
                                             Ordering ordering)
    : IProcess<Snapshot, ChartStructure>
{
    public Ordering Ordering { get; } = ordering;
    /// <summary>
    /// Keyed by the series to insert next to; series whose key has no entry pass through Map
    /// unchanged.
    /// </summary>
    public ImmutableDictionary<SeriesKey, ImmutableArray<SeriesDefinition>> Series { get; } = series;

    private IEnumerable<SeriesDefinition> Map(SeriesDefinition series)
    {
        if (!Series.TryGetValue(series.Key, out var existing))
            yield return series;
        else
        {
            switch (Ordering)
            {
                // After puts the current series first, then its stored definitions: series A with
                // entries [X, Y] yields A, X, Y.
                case Ordering.After:
                    yield return series;
                    foreach (var s in existing)
                        yield return s;
                    break;
                // Before yields X, Y, A for the same example.
                case Ordering.Before:
                    foreach (var s in existing)
                        yield return s;
                    yield return series;
                    break;
                // Any other Ordering value behaves exactly like After.
                default:
                    yield return series;
                    foreach (var s in existing)
                        yield return s;
                    break;
            }
        }
    }

    /// <summary>
    /// Resolves the series insertion into the chart structure.
    /// </summary>
    /// <param name="structure">The snapshot containing the plot definition to update.</param>
    /// <returns>The updated chart structure with the inserted series.</returns>
    public ChartStructure Resolve(Snapshot structure)
    {
        // Splicing happens before Bake, so inserted definitions are baked by the snapshot just
        // like the series already present.
        return structure.PlotDefinition.Series.Items.SelectMany(Map)
                                                    .Select(structure.Bake)
                                                    .Pipe(x => x.ToImmutableArray())
                                                    .Pipe(structure.Original.WithSeries);
    }
}
