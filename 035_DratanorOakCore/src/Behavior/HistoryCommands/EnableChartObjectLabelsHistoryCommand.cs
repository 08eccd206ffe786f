/*
 * Carries the key of the page object whose chart labels the handler's process enables.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class EnableChartObjectLabelsHistoryCommand
	{
		public EnableChartObjectLabelsHistoryCommand(PageObjectKey pageObjectKey)
		{
			PageObjectKey = pageObjectKey;
		}

		public PageObjectKey PageObjectKey { get; }
	}
}
