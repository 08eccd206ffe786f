/*
 * Read-only chart font settings; every property is nullable, so each may have no value.
 */
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IChartFont
    {
        OfficeRGB? Color { get; }

        bool? IsBold { get; }

        bool? IsItalic { get; }

        double? Size { get; }
    }
}
