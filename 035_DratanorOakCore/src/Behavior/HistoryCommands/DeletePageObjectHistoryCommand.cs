/*
 * Immutable request holding the key of the single page object to delete.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeletePageObjectHistoryCommand
	{
		public DeletePageObjectHistoryCommand(PageObjectKey pageObjectKey)
		{
			PageObjectKey = pageObjectKey;
		}

		public PageObjectKey PageObjectKey { get; }
	}
}
