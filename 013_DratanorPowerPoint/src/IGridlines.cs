/*
 * Gives chart gridlines a border object and a format object, both read-only.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    public interface IGridlines
    {
        IChartBorder Border { get; }
        IChartFormat Format { get; }
    }
}
