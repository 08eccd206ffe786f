/*
 * Passes the command's condition and modifier key to a ChangeCalculatedValueConditionProcess of
 * the same T, run in the given context.
 */
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeCalculatedValueConditionHistoryCommandHandler<T> : IHistoryCommandHandler<ChangeCalculatedValueConditionHistoryCommand<T>>
    {
        public void Execute(ChangeCalculatedValueConditionHistoryCommand<T> command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangeCalculatedValueConditionProcess<T>(command.Condition, command.ModifierKey));
        }
    }
}
