/*
 * Turns an IExcelRange into a concrete range address within a workbook, using a reading strategy.
 */
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Services
{
    public interface IExcelRangeResolver
    {
        RangeAddressDefinition Resolve(IWorkbook workbook, IExcelRange excelRange, IExcelReadingStrategy excelReadingStrategy);
    }
}
