/*
 * Exposes the fill and line formatting of a chart element.
 */
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IChartFormat
    {
        IFillFormat Fill { get; }
        ILineFormat Line { get; }
    }
}
