/*
 * Pairs an Excel import definition with a fetch result action, which defaults to Report.
 */
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Oak.Core.DataImport;

public sealed record ExcelFetchRequest(IExcelImportDefinition ImportDefinition, FetchResultAction FetchResultAction = FetchResultAction.Report) : IExcelFetchRequest;
