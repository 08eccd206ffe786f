using System.Threading.Tasks;
using Dratanor.Excel.Augmentation;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Lets the user pick a range of a workbook.
    /// </summary>
    public interface IRangeService
    {
        Task<RangeSelection> SelectRangeAsync(IWorkbook workbook);
    }
}
