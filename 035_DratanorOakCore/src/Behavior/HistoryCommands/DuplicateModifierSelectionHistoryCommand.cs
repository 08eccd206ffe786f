/*
 * Duplicates the currently selected modifiers of a page object. The command holds the page object
 * key and the selection manager. Its handler reads the modifier selections and collects their keys
 * into an immutable array. It forwards them, with the same history context, to the handler that
 * duplicates a list of modifiers.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Selections;
using Dratanor.SelectionSystem;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DuplicateModifierSelectionHistoryCommand
	{
		public DuplicateModifierSelectionHistoryCommand(PageObjectKey pageObject, ISimpleSelectionManager selectionService)
		{
			SelectionService = selectionService ?? throw new ArgumentNullException(nameof(selectionService));
			PageObject = pageObject;
		}

		public PageObjectKey PageObject { get; }

		public ISimpleSelectionManager SelectionService { get; }
	}

	public sealed class DuplicateModifierSelectionHistoryCommandHandler : IHistoryCommandHandler<DuplicateModifierSelectionHistoryCommand>
	{
		private readonly IHistoryCommandHandler<DuplicateModifiersHistoryCommand> _duplicateHandler;

		public DuplicateModifierSelectionHistoryCommandHandler(IHistoryCommandHandler<DuplicateModifiersHistoryCommand> duplicateHandler)
		{
			if (duplicateHandler == null)
			{
				throw new ArgumentNullException(nameof(duplicateHandler));
			}

			_duplicateHandler = duplicateHandler;
		}

		public void Execute(DuplicateModifierSelectionHistoryCommand command, IHistoryCommandContext ctx)
		{
			// The projection is lazy and only runs in ToImmutableArray; keys keep selection order,
			// duplicates are not removed, and an empty selection yields an empty array.
			var modifierSelections = command.SelectionService.Get<ModifierSelectionOld>()
											  .Select(x => x.ModifierKey);

			var c = new DuplicateModifiersHistoryCommand(command.PageObject, modifierSelections.ToImmutableArray());

			_duplicateHandler.Execute(c, ctx);
		}
	}
}
