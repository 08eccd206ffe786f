/*
 * Immutable request holding a table page object key and a UI manager; neither constructor argument
 * is checked.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public class ClearTableObjectCellsHistoryCommand
	{
		public ClearTableObjectCellsHistoryCommand(PageObjectKey tableObjectKey, IUIManager uiManager)
		{
			TableObjectKey = tableObjectKey;
			UIManager = uiManager;
		}

		public PageObjectKey TableObjectKey { get; }
		public IUIManager UIManager { get; }
	}
}
