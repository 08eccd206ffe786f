/*
 * Deletes several modifiers by running one DeleteModifierProcess per key, in array order, each as
 * a separate run on the same context. An empty array runs nothing.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteModifiersHistoryCommandHandler : IHistoryCommandHandler<DeleteModifiersHistoryCommand>
	{
		public void Execute(DeleteModifiersHistoryCommand command, IHistoryCommandContext ctx)
		{
			foreach(ModifierKey modifierKey in command.Modifiers)
			{
				ctx.Run(new DeleteModifierProcess(modifierKey));
			}
		}
	}
}
