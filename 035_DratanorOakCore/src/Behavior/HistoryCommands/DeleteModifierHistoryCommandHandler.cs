/*
 * Deletes one modifier by running DeleteModifierProcess with only the command's modifier key; the
 * page object key is not passed along.
 */
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteModifierHistoryCommandHandler : IHistoryCommandHandler<DeleteModifierHistoryCommand>
	{
		public void Execute(DeleteModifierHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new DeleteModifierProcess(command.ModifierKey));
		}
	}
}
