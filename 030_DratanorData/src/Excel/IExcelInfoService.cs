/*
 * Lists open workbooks asynchronously; includeInvisible defaults to false.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Dratanor.Data.Excel;

public interface IExcelInfoService {
  Task<ImmutableArray<WorkbookInfo>> GetOpenWorkbooksAsync(bool includeInvisible = false);
}
