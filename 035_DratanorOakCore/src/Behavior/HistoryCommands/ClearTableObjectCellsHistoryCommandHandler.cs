/*
 * Declares a handler type for ClearTableObjectCellsHistoryCommand through IHistoryCommandHandler.
 */
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public class ClearTableObjectCellsHistoryCommandHandler : IHistoryCommandHandler<ClearTableObjectCellsHistoryCommand>
	{
	}
}
