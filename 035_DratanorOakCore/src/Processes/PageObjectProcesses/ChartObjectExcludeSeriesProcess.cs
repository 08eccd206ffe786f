/*
 * Produces a chart object whose structure also excludes the one series key given at construction.
 */
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses
{
    public sealed class ChartObjectExcludeSeriesProcess : IProcess<ChartObject, ChartObject>
    {
        private readonly SeriesKey _excludeItemKey;

        public ChartObjectExcludeSeriesProcess(SeriesKey excludeItemKey)
        {
            _excludeItemKey = excludeItemKey;
        }

        /// <inheritdoc />
        public ChartObject Resolve(ChartObject input)
        {
            // Adding a key that is already excluded leaves the set the same, and the chart object
            // is still rebuilt through WithExcludeSeries and WithStructure.
            return input.Structure.ExcludeSeries.Add(_excludeItemKey)
                .Pipe(input.Structure.WithExcludeSeries)
                .Pipe(input.WithStructure);
        }
    }
}
