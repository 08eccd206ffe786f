/*
 * Immutable request pairing a page object key with an ordered array of modifier keys to delete;
 * the constructor stores both without validation.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteModifiersHistoryCommand
	{
		public DeleteModifiersHistoryCommand(PageObjectKey pageObjectKey, ImmutableArray<ModifierKey> modifiers)
		{
			PageObjectKey = pageObjectKey;
			Modifiers = modifiers;
		}

		public ImmutableArray<ModifierKey> Modifiers { get; }
		public PageObjectKey PageObjectKey { get; }
	}
}
