/*
 * Read-only bounds of a chart area: left, top, width and height.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IChartArea
    {
        double Height { get; }

        double Left { get; }

        double Top { get; }

        double Width { get; }
    }
}
