using System.Threading.Tasks;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Opens the configured workbook in Excel, or finds it open, and runs an operation on it.
    /// </summary>
    public interface IExcelApplicationExecutionManager
    {
        Task<TResult> ExecuteAsync<TResult>(IWorkbookAsyncOperation<TResult> operation, ExecutionConfiguration configuration);
    }
}
