/*
 * Decides which scope a named range is read from by checking whether the name is defined among the
 * workbook names, on the range's own worksheet, or both. When only one scope has it, that scope is
 * used; when both do, Tiebreak compares what each definition refers to against the recorded range.
 * A name found in neither scope, or a conflict Tiebreak cannot settle, raises
 * NamedRangeMissingException.
 */
using System.Linq;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Helpers;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.SpreadsheetML;
using Workbook = Dratanor.SpreadsheetML.Workbook;

namespace Dratanor.Oak.Core.DataConnections;

public sealed class ExcelAddressResolver : IExcelAddressResolver
{
    public IExcelRange Resolve(SpecificExcelRange specificExcelRange, Dratanor.Data.Readers.Excel.NamedRange namedRange,
        Workbook xmlSpreadsheetWorkbook)
    {
        // With no named range, the recorded address is returned as is.
        IExcelRange result = specificExcelRange;
        if (namedRange != null)
        {
            var name = namedRange.Name;
            var workbookScoped = xmlSpreadsheetWorkbook.Names.Any(x => x.Name == name);
            // The names of the worksheet the range was taken from count as worksheet scope.
            var worksheetScoped =
                xmlSpreadsheetWorkbook.Worksheets.Any(ws => ws.Name == specificExcelRange.Worksheet && ws.Names.Any(x => x.Name == name));
            if (workbookScoped && worksheetScoped)
            {
                result = Tiebreak(specificExcelRange, namedRange, xmlSpreadsheetWorkbook);
            }
            else if (workbookScoped)
            {
                result = namedRange.ToWorkbookScope();
            }
            else if (worksheetScoped)
            {
                result = namedRange;
            }
            else
            {
                throw new NamedRangeMissingException(name);
            }
        }

        return result;
    }

    /// <summary>
    /// Only called when both scopes define the name, so each First call finds a match.
    /// </summary>
    private Dratanor.Data.Readers.Excel.NamedRange Tiebreak(SpecificExcelRange excelRange, Dratanor.Data.Readers.Excel.NamedRange namedRange, Workbook workbook)
    {
        var workbookRefersTo = workbook.Names.First(x => x.Name == namedRange.Name).RefersTo;
        var worksheetRefersTo = workbook.Worksheets.First(ws => ws.Name == excelRange.Worksheet).Names.First(x => x.Name == namedRange.Name).RefersTo;

        var (sheetname1, reference1) = ExcelHelper.GetSheetNameAndRange(workbookRefersTo);
        var (sheetname2, reference2) = ExcelHelper.GetSheetNameAndRange(worksheetRefersTo);
        // Definitions on different sheets: the one on the range's own worksheet wins. Example:
        // workbook name on Sheet1, worksheet name on Sheet2, range on Sheet2 gives the
        // worksheet-scoped name.
        if (sheetname1 != sheetname2)
        {
            if (excelRange.Worksheet == sheetname1)
            {
                return namedRange.ToWorkbookScope();
            }

            if (excelRange.Worksheet == sheetname2)
            {
                return namedRange;
            }

            throw new NamedRangeMissingException(namedRange.FullName);
        }

        // A reference that cannot be parsed cannot be compared, so the name counts as missing.
        var resolvedRange1 = ExcelHelper.Parse(reference1);
        if (resolvedRange1 is null)
        {
            throw new NamedRangeMissingException(namedRange.FullName);
        }

        var resolvedRange2 = ExcelHelper.Parse(reference2);
        if (resolvedRange2 is null)
        {
            throw new NamedRangeMissingException(namedRange.FullName);
        }

        var range = excelRange.Range;
        var columnStart = range.Columns.Start;
        var rowStart = range.Rows.Start;
        // Both parsed ranges are shifted by the recorded range's start minus one. Example: start
        // column 3, row 2 shifts by 2 columns and 1 row.
        resolvedRange1 = resolvedRange1.Offset(columnStart - 1, rowStart - 1);
        resolvedRange2 = resolvedRange2.Offset(columnStart - 1, rowStart - 1);

        // When the shifted ranges differ, the one matching the recorded range wins; if neither
        // matches, the name counts as missing.
        if (!resolvedRange1.IsDataEqual(resolvedRange2))
        {
            if (resolvedRange1.IsDataEqual(range))
            {
                return namedRange.ToWorkbookScope();
            }

            if (resolvedRange2.IsDataEqual(range))
            {
                return namedRange;
            }

            throw new NamedRangeMissingException(namedRange.FullName);
        }

        // Both definitions cover the same cells, so the worksheet-scoped name is returned.
        return namedRange;
    }
}
