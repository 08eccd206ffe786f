/*
 * Immutable request holding the key of the chart page object whose labels are disabled.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DisableChartObjectLabelsHistoryCommand
	{
		public DisableChartObjectLabelsHistoryCommand(PageObjectKey pageObjectKey)
		{
			PageObjectKey = pageObjectKey;
		}

		public PageObjectKey PageObjectKey { get; }
	}
}
