/*
 * Exposes a read-only ILineFormat through which line color, dash, thickness and transparency are
 * read and set.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureLine
    {
        ILineFormat LineFormat { get; }
    }
}
