/*
 * Exposes a chart gridline's border and format, both read-only.
 */
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IGridlines
    {
        IChartBorder Border { get; }
        IChartFormat Format { get; }
    }
}
