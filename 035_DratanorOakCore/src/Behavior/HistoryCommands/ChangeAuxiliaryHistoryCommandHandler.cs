/*
 * Applies a new auxiliary by running one ChangeAuxiliaryProcess with it in the given context.
 */
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeAuxiliaryHistoryCommandHandler : IHistoryCommandHandler<ChangeAuxiliaryHistoryCommand>
    {
        public void Execute(ChangeAuxiliaryHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangeAuxiliaryProcess(command.NewAuxiliary));
        }
    }
}
