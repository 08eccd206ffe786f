/*
 * Immutable request pairing a page object key with the key of the modifier to delete; neither is
 * validated.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteModifierHistoryCommand
	{
		public DeleteModifierHistoryCommand(PageObjectKey pageObjectKey, ModifierKey modifierKey)
		{
			PageObjectKey = pageObjectKey;
			ModifierKey = modifierKey;
		}

		public ModifierKey ModifierKey { get; }
		public PageObjectKey PageObjectKey { get; }
	}
}
