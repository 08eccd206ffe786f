/*
 * Moves modifiers by running a single move process with the command's modifiers, index, optional
 * target group and page object key.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Behavior.Processes;

    public sealed class MoveModifiersHistoryCommandHandler : IHistoryCommandHandler<MoveModifiersHistoryCommand>
    {
        public void Execute(MoveModifiersHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new MoveModifierProcess(command.Modifier, command.Index, command.ToGroup, command.PageObjectKey));
        }
    }
}
