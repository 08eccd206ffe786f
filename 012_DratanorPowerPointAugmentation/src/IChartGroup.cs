/*
 * Read-only gap width and overlap of one chart group.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IChartGroup
    {
        int GapWidth { get; }

        int Overlap { get; }
    }
}
