/*
 * Axis tick labels that expose their chart font and number format string.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ITickLabels
    {
        IChartFont Font { get; }
        string NumberFormat { get; }
    }
}
