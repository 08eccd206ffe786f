/*
 * Rented workbook handle; UnwrapUnsafe exposes the underlying Excel COM Workbook.
 */
using Microsoft.Office.Interop.Excel;

namespace Dratanor.Data.Readers.Excel
{
    public interface IRentedWorkbook
    {
        Workbook UnwrapUnsafe();
    }
}
