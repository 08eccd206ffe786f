/*
 * Runs one ChangeModifierProcess per modifier, in array order; an empty array runs none. This
 * overload is called without the localization argument the single-modifier handler passes.
 */
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeModifiersHistoryCommandHandler : IHistoryCommandHandler<ChangeModifiersHistoryCommand>
    {
        public void Execute(ChangeModifiersHistoryCommand command, IHistoryCommandContext ctx)
        {
            foreach (var modifier in command.NewModifiers)
            {
                ctx.Run(new ChangeModifierProcess(command.PageObjectKey, modifier));
            }
        }
    }
}
