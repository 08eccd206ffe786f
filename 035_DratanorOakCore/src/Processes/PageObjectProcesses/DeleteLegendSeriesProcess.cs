/*
 * Marks chart series as deleted in a legend by merging the given keys into the legend's
 * DeletedSeries and passing the result to WithDeletedSeries.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class DeleteLegendSeriesProcess : IProcess<ChartLegendObject, ChartLegendObject>
{
	private readonly ImmutableArray<SeriesKey> _seriesKeys;

	public DeleteLegendSeriesProcess(ImmutableArray<SeriesKey> seriesKeys)
	{
		_seriesKeys = seriesKeys;
	}

	public ChartLegendObject Resolve(ChartLegendObject input)
	{
		// Union drops duplicates, so a key that is already deleted is not added twice.
		return input.DeletedSeries
			.Union(_seriesKeys)
			.ToImmutableArray()
			.Pipe(input.WithDeletedSeries);
	}
}
