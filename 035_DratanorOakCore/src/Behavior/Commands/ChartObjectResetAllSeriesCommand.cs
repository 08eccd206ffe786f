/*
 * Defines a command holding the key of a chart page object, and a handler that runs, through the
 * command context, a process that resets all series of that chart.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class ChartObjectResetAllSeriesCommand
    {
        public ChartObjectResetAllSeriesCommand(PageObjectKey pageObjectKey)
        {
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
    }

    [VisualizeProgress]
    [TrackMetric("ed04d808-a982-445c-bbf6-c8d51254ee6b")]
    public sealed class ChartObjectResetAllSeriesCommandHandler : ICommandHandler<ChartObjectResetAllSeriesCommand, ICommandContext>
    {
        public void Execute(ChartObjectResetAllSeriesCommand command, ICommandContext commandContext)
        {
            // ChangePageObjectProcess aims the reset only at the page object with the command's
            // key, and that object is treated as a ChartObject.
            commandContext.Run(
                new ChangePageObjectProcess<ChartObject>(
                    command.PageObjectKey,
                    new ChartObjectResetAllSeriesProcess()));
        }
    }
}
