using Dratanor.Data.Excel;
using Dratanor.Excel.Augmentation;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Writes cell values to an address of a workbook.
    /// </summary>
    public interface IExcelWriter
    {
        WorkbookWriteResult Write(IWorkbook workbook, IAddressDefinition address, ExcelPrimitiveCollection primitives);
    }

    /// <summary>
    /// Where the values were written, and the named range they were written to, if any.
    /// </summary>
    public sealed record WorkbookWriteResult(RangeAddressDefinition Range, NamedRangeDefinition NamedRange);
}
