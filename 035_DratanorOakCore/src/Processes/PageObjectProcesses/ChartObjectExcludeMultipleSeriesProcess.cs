/*
 * Produces a chart object whose structure excludes every series key given at construction, in
 * addition to the series it already excluded.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses
{
    public sealed class ChartObjectExcludeMultipleSeriesProcess : IProcess<ChartObject, ChartObject>
    {
        private readonly ImmutableArray<SeriesKey> _excludeItemKeys;

        public ChartObjectExcludeMultipleSeriesProcess(ImmutableArray<SeriesKey> excludeItemKeys)
        {
            _excludeItemKeys = excludeItemKeys;
        }

        /// <inheritdoc />
        public ChartObject Resolve(ChartObject input)
        {
            var excludeHashSet = input.Structure.ExcludeSeries;
            // Add on the immutable set returns a new set, so the result is reassigned on each
            // pass; keys already excluded or repeated in the list end up in the set once.
            foreach (var excludeItemKey in _excludeItemKeys)
                excludeHashSet = excludeHashSet.Add(excludeItemKey);

            // Pipe feeds the grown set into WithExcludeSeries and that structure into
            // WithStructure.
            return excludeHashSet
                .Pipe(input.Structure.WithExcludeSeries)
                .Pipe(input.WithStructure);
        }
    }
}
