/*
 * Holds a font color for a chart object and the key of the page object that receives it.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System.Windows.Media;

    using DocumentModel;

    public sealed class SetChartObjectFontColorHistoryCommand
    {
        public SetChartObjectFontColorHistoryCommand(Color color, PageObjectKey pageObjectKey)
        {
            this.Color = color;
            this.PageObjectKey = pageObjectKey;
        }

        public Color Color { get; }

        public PageObjectKey PageObjectKey { get; }
    }
}
