/*
 * Holds a font size for a chart object and the key of the page object to change; the size is not
 * range-checked here.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using DocumentModel;

    public sealed class SetChartObjectFontSizeHistoryCommand
    {
        public SetChartObjectFontSizeHistoryCommand(double fontSize, PageObjectKey pageObjectKey)
        {
            this.FontSize = fontSize;
            this.PageObjectKey = pageObjectKey;
        }

        public double FontSize { get; }

        public PageObjectKey PageObjectKey { get; }
    }
}
