/*
 * Applies the new filter by running one ChangeFilterProcess with it in the given context.
 */
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeFilterHistoryCommandHandler : IHistoryCommandHandler<ChangeFilterHistoryCommand>
    {
        public void Execute(ChangeFilterHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangeFilterProcess(command.NewFilter));
        }
    }
}
