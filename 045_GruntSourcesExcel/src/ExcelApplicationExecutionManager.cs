using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Services;
using Dratanor.Excel.Augmentation.Session;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Runs a workbook operation where the user works: on the workbook when a running Excel has it
    /// open, otherwise after opening it in the first running Excel, or in a new, visible Excel when
    /// none runs. The workbook is brought to the front first and left open afterwards.
    /// </summary>
    public sealed class ExcelApplicationExecutionManager : IExcelApplicationExecutionManager
    {
        private readonly IExistingExcelSessionResolver _existingExcelSessionResolver;
        private readonly IFileService _fileService;
        private readonly INewProcessExcelSessionResolver _newProcessExcelSessionResolver;
        private readonly IWindowService _windowService;

        public ExcelApplicationExecutionManager(
            IFileService fileService,
            IExistingExcelSessionResolver existingExcelSessionResolver,
            INewProcessExcelSessionResolver newProcessExcelSessionResolver,
            IWindowService windowService)
        {
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            _existingExcelSessionResolver = existingExcelSessionResolver ?? throw new ArgumentNullException(nameof(existingExcelSessionResolver));
            _newProcessExcelSessionResolver = newProcessExcelSessionResolver ?? throw new ArgumentNullException(nameof(newProcessExcelSessionResolver));
            _windowService = windowService ?? throw new ArgumentNullException(nameof(windowService));
        }

        public async Task<TResult> ExecuteAsync<TResult>(IWorkbookAsyncOperation<TResult> operation, ExecutionConfiguration configuration)
        {
            var workbookPath = WorkbookPath.FromFilePath(configuration.FilePath, _fileService);
            var existingSessions = _existingExcelSessionResolver.Resolve().ToImmutableList();
            IOwnedExcelSession owned = null;

            try
            {
                var workbook = existingSessions
                    .Select(x => x.GetApplication())
                    .ExceptNulls()
                    .SelectMany(x => x.Workbooks)
                    .FirstOrDefault(x => workbookPath.Matches(x.FullName));

                if (workbook is null)
                {
                    var application = existingSessions.Select(x => x.GetApplication()).ExceptNulls().FirstOrDefault();
                    if (application is null)
                    {
                        owned = _newProcessExcelSessionResolver.Resolve(false);
                        application = owned.Application;
                    }

                    workbook = application.Workbooks.Open(workbookPath.PrimaryPath, false, false)
                               ?? throw new FileNotFoundException("Could not find workbook file", workbookPath.PrimaryPath);
                }

                _windowService.TryActivate(workbook);
                return await operation.ExecuteAsync(workbook);
            }
            finally
            {
                // Only the session wrappers are released; the workbook stays open for the user.
                foreach (var session in existingSessions)
                    session.Dispose();

                owned?.Dispose();
            }
        }
    }
}
