/*
 * Reads the text and interior styles of a styled range, limited by the read flags. An optional
 * parent style can be supplied.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Reading.Excel;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Reading
{
    public interface IExcelRangeStyleReader
    {
        TextStyle ReadTextStyle(IStyledRange range, TextStyleReadFlag textStyleReadFlag, TextStyle parentTextStyle = null);

        InteriorStyle ReadInteriorStyle(IStyledRange range, InteriorStyleReadFlag interiorStyleReadFlag, InteriorStyle parentInteriorStyle = null);
    }
}
