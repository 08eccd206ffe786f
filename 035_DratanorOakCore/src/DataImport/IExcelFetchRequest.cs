using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Oak.Core.DataImport;

/// <summary>
/// What to fetch from a workbook.
/// </summary>
public interface IExcelFetchRequest
{
	IExcelImportDefinition ImportDefinition { get; }
}
