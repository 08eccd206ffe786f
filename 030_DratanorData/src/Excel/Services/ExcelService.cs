/*
 * Works with workbooks already open in running Excel sessions: it lists visible workbooks,
 * resolves a range from a hint, and writes raw cell data into a new sheet. Each public path
 * resolves the sessions inside a using block and skips sessions whose application is null. It then
 * picks the first workbook whose FullName matches one of the paths in a WorkbookPath, which can
 * hold both a URL and a local path. Writing adds a fresh worksheet and a workbook-scoped named
 * range sized to the data, hands the range to IExcelDataWriter, and rethrows any error the writer
 * captured. When no session has the workbook open, WorkbookNotOpenException is thrown.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Dratanor.Data.Excel.Exceptions;
using Dratanor.Data.Excel.Extensions;
using Dratanor.Data.Excel.Writing;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Session;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Office.Exceptions;
using Range = Dratanor.Data.Primitives.Excel.Range;
using Workbook = Dratanor.Data.Primitives.Workbook;

namespace Dratanor.Data.Excel.Services
{
    public sealed class ExcelService : IExcelService
    {
        private readonly IExcelDataWriter _excelDataWriter;
        private readonly IExcelRangeService _excelRangeService;
        private readonly IExistingExcelSessionResolver _existingExcelSessionResolver;
        private readonly IFileService _fileService;

        public ExcelService(IExistingExcelSessionResolver existingExcelSessionResolver, IExcelDataWriter excelDataWriter, IFileService fileService, IExcelRangeService excelRangeService)
        {
            _existingExcelSessionResolver = existingExcelSessionResolver;
            _excelDataWriter = excelDataWriter;
            _fileService = fileService;
            _excelRangeService = excelRangeService;
        }

        /// <summary>
        /// Picks the first unused sheet name in the sequence Grunt, Grunt_1, Grunt_2 and so on. For
        /// example, when Grunt and Grunt_1 exist, it adds Grunt_2. The filter keeps the names for
        /// which HasWorksheet is false.
        /// </summary>
        private IWorksheet CreateGruntOutputWorksheet(IWorkbook workbook)
        {
            string GetPotentialWorksheetName(int i) => i == 0 ? "Grunt" : $"Grunt_{i}";
            bool HasWorkSheetWithName(string name) => !HasWorksheet(workbook, name);

            string candidateName = Enumerable.Range(0, int.MaxValue)
                                             .Select(GetPotentialWorksheetName)
                                             .Where(HasWorkSheetWithName)
                                             .First();

            return workbook.Add(candidateName);
        }

        /// <summary>
        /// Uses the same numbering scheme with GruntRange, GruntRange_1 and so on, checked at
        /// workbook scope. HasName can raise ExcelSuspendedException during the search. The new
        /// name is created with workbook scope over the given sheet and range.
        /// </summary>
        private IName CreateNamedRange(IWorkbook workbook, IWorksheet worksheet, RangeDefinition rangeDefinition)
        {
            string GetpotentialRangeName(int i) => i == 0 ? "GruntRange" : $"GruntRange_{i}";
            bool HasWorkName(string name) => !HasName(workbook, name);
            
            string candidateName = Enumerable.Range(0, int.MaxValue)
                                             .Select(GetpotentialRangeName)
                                             .Where(HasWorkName)
                                             .First();
            
            var namedRange = new NamedRangeDefinition(candidateName, Dratanor.Excel.Augmentation.Scope.Workbook);

            return workbook.AddNamedRange(namedRange, worksheet, rangeDefinition);
        }

        /// <summary>
        /// Builds a range from cell (0,0) to the last column and row index. For example, 3 columns
        /// and 5 rows give the end (2,4). For empty data both end indexes are -1.
        /// </summary>
        private RangeDefinition FromRawData(IRawData<ContentCell> rawData)
        {
            const int startColumn = 0;
            const int startRow = 0;
            int column = rawData.Columns.Count - 1;
            int row = rawData.Rows.Count - 1;
            
            return new RangeDefinition(startColumn, startRow, column, row);
        }

        /// <summary>
        /// A specific range becomes a worksheet-plus-range address, and a named range keeps its
        /// name and scope. Any other IExcelRange implementation raises NotSupportedException.
        /// </summary>
        private IAddressDefinition GetAddressDefinition(IExcelRange hint)
        {
            switch (hint)
            {
                case SpecificExcelRange excelAddres:
                    return new AddressDefinition(excelAddres.Worksheet, excelAddres.Range.ToRangeDefinition());
                case NamedRange namedRange:
                    return new NamedRangeDefinition(namedRange.Name, namedRange.Scope);
                default:
                    throw new NotSupportedException("Unknown IExcelRange type");
            }
        }

        /// <summary>
        /// Looks the name up at workbook scope only. ObjectModelSuspendedException is rethrown as
        /// ExcelSuspendedException.
        /// </summary>
        private bool HasName(IWorkbook workbook, string name)
        {
            try
            {
                return workbook.Names.Item(name, Dratanor.Excel.Augmentation.Scope.Workbook) != null;
            }
            catch (ObjectModelSuspendedException)
            {
                throw new ExcelSuspendedException();
            }
        }

        /// <summary>
        /// GetWorksheet returning null is taken to mean that no sheet has this name.
        /// </summary>
        private bool HasWorksheet(IWorkbook workbook, string worksheetName)
        {
            var worksheet = workbook.GetWorksheet(worksheetName);
            return worksheet != null;
        }

        /// <summary>
        /// Matches the workbook's FullName against every path held by the WorkbookPath.
        /// </summary>
        private bool IsMatchingWorkbookPath(IWorkbook workbook, WorkbookPath paths)
        {
            string workbookPath = workbook.FullName;
            return paths.Matches(workbookPath);
        }

        /// <summary>
        /// Returns the range from the first session that has a matching workbook open. The sessions
        /// stay undisposed until SelectRange completes, because the await runs inside the using
        /// block.
        /// </summary>
        private async Task<IExcelRange> RequestRangeFromOpenFileAsync(WorkbookPath workbookPath, IExcelRange rangeHint)
        {
            using (var existingExcelSessions = _existingExcelSessionResolver.Resolve())
            {
                foreach (var existingExcelSession in existingExcelSessions)
                {
                    var application = existingExcelSession.GetApplication();

                    if (application != null)
                    {
                        var selectedWorkbook = application.Workbooks.Where(x => IsMatchingWorkbookPath(x, workbookPath)).FirstOrDefault();

                        if (selectedWorkbook != null)
                            return await SelectRange(selectedWorkbook, rangeHint);
                    }
                }

                throw new WorkbookNotOpenException();
            }
        }

        /// <summary>
        /// A null result from the range service raises TaskCanceledException, so callers see an
        /// empty selection as a cancellation.
        /// </summary>
        private async Task<IExcelRange> SelectRange(IWorkbook workbook, IExcelRange rangeHint)
        {
            var definition = GetAddressDefinition(rangeHint);
            var range = _excelRangeService.SelectRange(workbook, definition);

            if (range is null)
                throw new TaskCanceledException("No range selected.");

            return range.ToExcelRange();
        }

        /// <summary>
        /// Only applications that are visible contribute, and from them only workbooks with at
        /// least one visible window. The work runs synchronously, and the method returns an already
        /// completed task.
        /// </summary>
        public Task<ImmutableArray<WorkbookInfo>> RequestOpenWorkbooks()
        {
            var workbookPaths = ImmutableArray.CreateBuilder<WorkbookInfo>();

            using (var existingExcelSessions = _existingExcelSessionResolver.Resolve())
            {
                foreach (var existingExcelSession in existingExcelSessions)
                {
                    var application = existingExcelSession.GetApplication();

                    if (application != null && application.IsVisible)
                    {
                        var validWorkbookPaths = application.Workbooks.Where(x => x.Windows.Any(w => w.IsVisible))
                                                              .Select(x => new WorkbookInfo(x.FullName, x.Path));
                        workbookPaths.AddRange(validWorkbookPaths);
                    }
                }
            }
            
            return Task.FromResult(workbookPaths.ToImmutable());
        }

        /// <summary>
        /// FromFilePath raises FileNotFoundException when the file has no resolvable location.
        /// </summary>
        public async Task<IExcelRange> RequestRangeAsync(IFilePath filePath, IExcelRange rangeHint)
        {
            var workbookPath = WorkbookPath.FromFilePath(filePath, _fileService);
            return await RequestRangeFromOpenFileAsync(workbookPath, rangeHint);
        }
        
        /// <summary>
        /// The steps run in order: add the sheet, size the range, name it, then write. If the write
        /// fails, the new sheet and name are already in the workbook when the error is rethrown.
        /// </summary>
        public (NamedRange NameRange, SpecificExcelRange Range
                ) WriteData(Workbook workbookDefinition, IRawData<ContentCell> data)
        {
            var workbookPath = WorkbookPath.FromFilePath(workbookDefinition.FilePath, _fileService);

            using (var existingExcelSessions = _existingExcelSessionResolver.Resolve())
            {
                foreach (var existingExcelSession in existingExcelSessions)
                {
                    var application = existingExcelSession.GetApplication();

                    if (application != null)
                    {
                        var selectedWorkbook = application.Workbooks.Where(x => IsMatchingWorkbookPath(x, workbookPath)).FirstOrDefault();

                        if (selectedWorkbook != null)
                        {
                            var worksheet = CreateGruntOutputWorksheet(selectedWorkbook);
                            var rangeDefinition = FromRawData(data);
                            var namedRange = CreateNamedRange(selectedWorkbook, worksheet, rangeDefinition);

                            var writeRequest = new ExcelWriteRequest(data);
                            var range = worksheet.GetRange(rangeDefinition);
                            var writeResult = _excelDataWriter.Write(range, writeRequest);

                            // The writer catches exceptions into its result instead of throwing
                            // them, so they surface here.
                            if (writeResult.Exception.HasValue)
                                throw writeResult.Exception.Value;
                            
                            string worksheetName = worksheet.Name;
                            // The returned address uses the same coordinates as the range
                            // definition that was written.
                            Range outputRange = rangeDefinition.ToRange();
                            return (new NamedRange(namedRange.Name), new SpecificExcelRange(worksheetName, outputRange));
                        }
                    }
                }

                throw new WorkbookNotOpenException();
            }
        }
    }
}
