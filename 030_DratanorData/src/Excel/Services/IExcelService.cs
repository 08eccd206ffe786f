/*
 * Defines the Excel operations: listing open workbooks, resolving a range in an open file from a
 * hint, and writing raw content cells. Writing returns the created named range and its sheet
 * address.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Readers.Excel;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Data.Excel.Services
{
    public interface IExcelService
    {
        Task<ImmutableArray<WorkbookInfo>> RequestOpenWorkbooks();
        Task<IExcelRange> RequestRangeAsync(IFilePath filePath, IExcelRange rangeHint);

        (NamedRange NameRange, SpecificExcelRange Range) WriteData(Workbook workbook, IRawData<ContentCell> data);
    }
}
