/*
 * Produces a chart object whose structure has no excluded series and no series definitions.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses
{
    public sealed class ChartObjectResetAllSeriesProcess : IProcess<ChartObject, ChartObject>
    {
        /// <inheritdoc />
        public ChartObject Resolve(ChartObject input)
        {
            // Both collections are cleared together, so no excluded key remains after its series
            // definitions are gone.
            return input.Structure
                .WithExcludeSeries(ImmutableHashSet<SeriesKey>.Empty)
                .WithSeries(ImmutableArray<ChartSeriesDefinition>.Empty)
                .Pipe(input.WithStructure);
        }
    }
}
