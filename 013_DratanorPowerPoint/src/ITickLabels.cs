/*
 * Tick labels expose their chart font and their number format string.
 */
namespace Dratanor.PowerPoint
{
    public interface ITickLabels
    {
        IChartFont Font { get; }
        string NumberFormat { get; }
    }
}
