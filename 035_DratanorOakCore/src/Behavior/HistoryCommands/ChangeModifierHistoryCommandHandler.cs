using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    /// <summary>
    /// Replaces one modifier on the keyed page object in one process run.
    /// </summary>
    public sealed class ChangeModifierHistoryCommandHandler : IHistoryCommandHandler<ChangeModifierHistoryCommand>
    {
        public void Execute(ChangeModifierHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangeModifierProcess(command.PageObjectKey, command.NewModifier));
        }
    }
}
