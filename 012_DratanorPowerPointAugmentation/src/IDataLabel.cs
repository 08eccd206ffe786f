/*
 * Read-only data label font and show-value flag, plus a collection of labels with a count and an
 * indexer.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IDataLabel
    {
        IChartFont Font { get; }

        bool ShowValue { get; }
    }

    public interface IDataLabelCollection
    {
        int Count { get; }
        IDataLabel this[int index] { get; }
    }
}
