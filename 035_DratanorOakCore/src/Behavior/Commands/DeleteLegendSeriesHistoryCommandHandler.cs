/*
 * Deletes legend series as an undoable history step. Execute wraps a DeleteLegendSeriesProcess for
 * the command's series keys in a ChangePageObjectProcess that targets the ChartLegendObject with
 * the command's key, and runs it through the history context.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes.PageObjectProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;


    public sealed class DeleteLegendSeriesHistoryCommandHandler : IHistoryCommandHandler<DeleteLegendSeriesHistoryCommand>
    {
        public void Execute(
            DeleteLegendSeriesHistoryCommand command,
            IHistoryCommandContext ctx)
        {
            var process = new ChangePageObjectProcess<ChartLegendObject>(
                command.PageObjectKey,
                new DeleteLegendSeriesProcess(command.SeriesKeys));

            ctx.Run(process);
        }
    }
}
