/*
 * Runs the command's wrapped process directly on the history context, with no other steps.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class RunProcessHistoryCommandHandler : IHistoryCommandHandler<RunProcessHistoryCommand>
    {
        public void Execute(RunProcessHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(command.Process);
        }
    }
}
