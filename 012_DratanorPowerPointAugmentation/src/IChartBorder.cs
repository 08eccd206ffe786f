/*
 * Read-only chart border style; Color is nullable, so a border may report no colour.
 */
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IChartBorder
    {
        OfficeRGB? Color { get; }

        ChartBorderLineStyle LineStyle { get; }

        BorderWeight Weight { get; }
    }
}
