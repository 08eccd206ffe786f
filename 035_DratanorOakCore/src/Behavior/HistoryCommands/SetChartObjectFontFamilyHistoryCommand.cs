/*
 * Holds a font key and the key of the chart page object whose font family should change.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Library.Serializable.References;

    using DocumentModel;

    public sealed class SetChartObjectFontFamilyHistoryCommand
    {
        public SetChartObjectFontFamilyHistoryCommand(Key fontKey, PageObjectKey pageObjectKey)
        {
            this.FontKey = fontKey;
            this.PageObjectKey = pageObjectKey;
        }

        public Key FontKey { get; }

        public PageObjectKey PageObjectKey { get; }
    }
}
