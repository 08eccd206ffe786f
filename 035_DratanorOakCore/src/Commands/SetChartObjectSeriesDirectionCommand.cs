/*
 * An immutable command that pairs a DimensionDirection for chart series with the page-object key
 * it applies to. The constructor stores both values without checking them.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetChartObjectSeriesDirectionCommand
    {
        public SetChartObjectSeriesDirectionCommand(DimensionDirection seriesDirection, PageObjectKey pageObjectKey)
        {
            SeriesDirection = seriesDirection;
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }

        public DimensionDirection SeriesDirection { get; }
    }
}
