/*
 * Holds the DimensionDirection in which a chart object's series run and the key of that chart's
 * page object.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using DocumentModel;

    using Tables;

    public sealed class SetChartObjectSeriesDirectionHistoryCommand
    {
        public SetChartObjectSeriesDirectionHistoryCommand(DimensionDirection seriesDirection, PageObjectKey pageObjectKey)
        {
            this.SeriesDirection = seriesDirection;
            this.PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }

        public DimensionDirection SeriesDirection { get; }
    }
}
