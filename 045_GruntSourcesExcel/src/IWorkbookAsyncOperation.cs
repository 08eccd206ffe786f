using System.Threading.Tasks;
using Dratanor.Excel.Augmentation;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Work done on one open workbook, such as writing data to it or reading a range from it.
    /// </summary>
    public interface IWorkbookAsyncOperation<TResult>
    {
        Task<TResult> ExecuteAsync(IWorkbook workbook);
    }
}
