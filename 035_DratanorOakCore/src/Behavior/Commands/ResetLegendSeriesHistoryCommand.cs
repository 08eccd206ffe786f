/*
 * Carries the page object key of the legend whose series ResetLegendSeriesHistoryCommandHandler
 * resets.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Oak.Core.DocumentModel;


    public sealed class ResetLegendSeriesHistoryCommand
    {
        public ResetLegendSeriesHistoryCommand(PageObjectKey pageObjectKey)
        {
            this.PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
    }
}
