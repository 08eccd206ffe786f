/*
 * Sets a chart object's series direction by applying a series direction process to the ChartObject
 * with the command's key, run as one step on the history context.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using DocumentModel;

    using Dratanor.Oak.Core.Processes.PageObjectProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;

    public sealed class SetChartObjectSeriesDirectionHistoryCommandHandler : IHistoryCommandHandler<SetChartObjectSeriesDirectionHistoryCommand>
    {
        public void Execute(SetChartObjectSeriesDirectionHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, new SetChartObjectSeriesDirectionProcess(command.SeriesDirection)));
        }
    }
}
