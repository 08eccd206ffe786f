using System;
using System.Threading.Tasks;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Services;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Asks the user for a range through Excel's range input box, starting at the active sheet.
    /// </summary>
    public sealed class RangeService : IRangeService
    {
        private readonly IExcelRangeService _excelRangeService;

        public RangeService(IExcelRangeService excelRangeService)
        {
            _excelRangeService = excelRangeService ?? throw new ArgumentNullException(nameof(excelRangeService));
        }

        /// <summary>
        /// Cancelling the input box cancels the operation.
        /// </summary>
        public Task<RangeSelection> SelectRangeAsync(IWorkbook workbook)
        {
            var selection = _excelRangeService.SelectRange(workbook, null);
            return selection == null
                ? Task.FromCanceled<RangeSelection>(new System.Threading.CancellationToken(true))
                : Task.FromResult(selection);
        }
    }
}
