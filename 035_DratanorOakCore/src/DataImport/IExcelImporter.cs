/*
 * Reads the cells described by an import definition from an open workbook and returns them as raw
 * content cells.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Oak.Core.DataImport;

public interface IExcelImporter
{
	RawData<ContentCell> Import(IExcelImportDefinition importDefinition, IWorkbook workbook);
}
