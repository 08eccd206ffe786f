/*
 * Carries the input for deleting series from a chart legend: the legend's page object key and the
 * keys of the series to remove. It holds no logic; DeleteLegendSeriesHistoryCommandHandler reads
 * both properties.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using System.Collections.Immutable;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes.PageObjectProcesses;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;


    public sealed class DeleteLegendSeriesHistoryCommand
    {
        public DeleteLegendSeriesHistoryCommand(
            PageObjectKey pageObjectKey,
            ImmutableArray<ValueSourceItemKey> seriesKeys)
        {
            this.PageObjectKey = pageObjectKey;
            this.SeriesKeys = seriesKeys;
        }

        public PageObjectKey PageObjectKey { get; }

        public ImmutableArray<ValueSourceItemKey> SeriesKeys { get; }
    }
}
