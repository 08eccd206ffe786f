/*
 * Turns Excel COM names and ranges into local scope and range types, and resolves a range hint
 * within a rented workbook.
 */
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Microsoft.Office.Interop.Excel;

namespace Dratanor.Data.Excel
{
    public interface IExcelRangeService
    {
        NameScope ParseNameScope(Name com_name);
        IExcelRange ParseRange(Microsoft.Office.Interop.Excel.Range com_range);
        SpecificExcelRange ResolveAddress(IRentedWorkbook rentedWorkbook, IExcelRange rangeHint);
    }
}
