/*
 * Deletes the modifiers currently selected on a page object. It reads the modifier selections from
 * the command's selection service and passes their keys to the general delete-modifiers handler
 * within the same history context.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Selections;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteModifierSelectionHistoryCommandHandler : IHistoryCommandHandler<DeleteModifierSelectionHistoryCommand>
	{
		private readonly IHistoryCommandHandler<DeleteModifiersHistoryCommand> _deleteHandler;

		public DeleteModifierSelectionHistoryCommandHandler(IHistoryCommandHandler<DeleteModifiersHistoryCommand> deleteHandler)
		{
			_deleteHandler = deleteHandler ?? throw new ArgumentNullException(nameof(deleteHandler));
		}

		public void Execute(DeleteModifierSelectionHistoryCommand command, IHistoryCommandContext ctx)
		{
			// Keys keep selection order and are not deduplicated; an empty selection still reaches
			// the delete handler as an empty array.
			var modifierSelections = command.SelectionService.Get<ModifierSelectionOld>()
											  .Select(x => x.ModifierKey);

			var c = new DeleteModifiersHistoryCommand(command.PageObject, modifierSelections.ToImmutableArray());

			_deleteHandler.Execute(c, ctx);
		}
	}
}
