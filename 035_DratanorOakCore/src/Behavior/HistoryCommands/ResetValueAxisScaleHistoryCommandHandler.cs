/*
 * Resets a value axis scale by running a reset process for the command's axis key with
 * ResetValueAxisScaleDimension.All; the command carries no choice of dimension.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Behavior.Processes;

    public sealed class ResetValueAxisScaleHistoryCommandHandler : IHistoryCommandHandler<ResetValueAxisScaleHistoryCommand>
    {
        public void Execute(ResetValueAxisScaleHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ResetValueAxisScaleProcess(command.ValueAxisKey, ResetValueAxisScaleDimension.All));
        }
    }
}
