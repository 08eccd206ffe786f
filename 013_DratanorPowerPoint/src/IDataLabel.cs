/*
 * Reads one data label's text, font, number format, and value and auto text flags.
 */
namespace Dratanor.PowerPoint {
    public interface IDataLabel {
        bool AutoText { get; }

        IChartFont Font { get; }

        object NumberFormatLocal { get; }

        bool ShowValue { get; }

        string Text { get; }
    }
}
