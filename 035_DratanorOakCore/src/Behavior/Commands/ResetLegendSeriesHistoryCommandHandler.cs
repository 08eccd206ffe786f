/*
 * Resets a legend's series in an undoable step by wrapping a ResetLegendSeriesProcess in a
 * ChangePageObjectProcess for the ChartLegendObject with the command's key, then running it
 * through the history context.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes.PageObjectProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;


    public sealed class ResetLegendSeriesHistoryCommandHandler : IHistoryCommandHandler<ResetLegendSeriesHistoryCommand>
    {
        public void Execute(
            ResetLegendSeriesHistoryCommand command,
            IHistoryCommandContext ctx)
        {
            var process = new ChangePageObjectProcess<ChartLegendObject>(
                command.PageObjectKey,
                new ResetLegendSeriesProcess());

            ctx.Run(process);
        }
    }
}
