/*
 * Resolves a specific range and a named range into an IExcelRange within a SpreadsheetML workbook.
 */
using Dratanor.Data.Readers.Excel;
using Dratanor.SpreadsheetML;

namespace Dratanor.Oak.Core.DataConnections;

public interface IExcelAddressResolver
{
    IExcelRange Resolve(SpecificExcelRange specificExcelRange, Dratanor.Data.Readers.Excel.NamedRange namedRange, Dratanor.SpreadsheetML.Workbook xmlSpreadsheetWorkbook);
}
