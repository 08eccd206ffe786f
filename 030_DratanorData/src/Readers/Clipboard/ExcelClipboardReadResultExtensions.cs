/*
 * Turns a clipboard read result into an ExcelAddress that pairs the source workbook with a range.
 * ToExcelAddressWithRange uses the copied cell range as it is. ToExcelAddressWithNamedRange
 * prefers the named range the result carries and decides whether it means a workbook-level name or
 * a name local to the sheet the data was copied from. When both scopes define the name, Tiebreak
 * compares what each definition refers to with the copied range. Both public methods throw when
 * the result is faulted, empty or has no workbook.
 */
using Dratanor.Data.Excel.Exceptions;
using Dratanor.Data.Helpers;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.SpreadsheetML;
using System;
using System.Linq;
using NamedRange = Dratanor.Data.Readers.Excel.NamedRange;

namespace Dratanor.Data.Readers.Clipboard
{
    public static class ExcelClipboardReadResultExtensions
    {
        public static ExcelAddress ToExcelAddressWithNamedRange(this IExcelClipboardReadResult result, Workbook workbook)
        {
            // Empty results are rejected together with faulted ones, before any other property is
            // read.
            if (result.Faulted || result.Empty)
            {
                throw new InvalidOperationException("Cannot create ExcelAddress from faulted result");
            }

            // See ExcelAddress class description for what is intended here.
            IExcelRange excelRange;
            // The var pattern always matches, so only HasValue decides whether the named-range
            // path is taken.
            if (result.NamedRange is var nr && nr.HasValue)
            {
                var nrValue = nr.Value;
                var name = nrValue.Name;
                // Names are looked up in the workbook passed in, not in the result's own Workbook
                // value.
                var hasWorkbookName = workbook.Names.Any(x => x.Name == name);
                // The local names of the worksheet the range was pasted from are checked.
                var hasLocalName = workbook.Worksheets.Any(ws => ws.Name == result.ExcelRange.Worksheet && ws.Names.Any(x => x.Name == name));

                // A name that both scopes define is ambiguous, so the ranges the two definitions
                // refer to decide.
                if (hasWorkbookName && hasLocalName)
                {
                    excelRange = Tiebreak(result, nrValue, workbook);
                }
                else if (hasWorkbookName)
                {
                    // Only a workbook-level definition exists, so the name is moved to workbook
                    // scope.
                    excelRange = nrValue.ToWorkbookScope();
                }
                else if (hasLocalName)
                {
                    // Only the sheet-local definition exists, so the named range is kept as
                    // delivered.
                    excelRange = nrValue;
                }
                else
                {
                    // Neither scope defines the name, so no address can be built.
                    throw new NamedRangeNotFoundException(name);
                }
            }
            else
            {
                excelRange = result.ExcelRange;
            }

            // This check comes after the range is resolved, so a missing name throws
            // NamedRangeNotFoundException before this one.
            if (!result.Workbook.HasValue)
            {
                throw new InvalidOperationException();
            }

            var excelAddress = new ExcelAddress(result.Workbook.Value, excelRange);

            return excelAddress;
        }

        public static ExcelAddress ToExcelAddressWithRange(this IExcelClipboardReadResult result)
        {
            if (result.Faulted || result.Empty)
            {
                throw new InvalidOperationException("Cannot create ExcelAddress from faulted result");
            }

            var workbook = result.Workbook;
            var excelRange = result.ExcelRange;

            if (!result.Workbook.HasValue)
            {
                throw new InvalidOperationException();
            }

            return new ExcelAddress(workbook.Value, excelRange);
        }

        /// <summary>
        /// Returns the named range unchanged to mean the local definition, or moved to workbook
        /// scope to mean the workbook definition, and throws when neither matches what was copied.
        /// </summary>
        private static NamedRange Tiebreak(IExcelClipboardReadResult result, NamedRange namedRange, Workbook workbook)
        {
            // The caller has already confirmed both definitions with the same predicates, so these
            // First calls find a match.
            var namedRangeValue = workbook.Names.First(x => x.Name == namedRange.Name).RefersTo;
            var namedRangeLocal = workbook.Worksheets.First(ws => ws.Name == result.ExcelRange.Worksheet).Names.First(x => x.Name == namedRange.Name).RefersTo;

            var (sheetNameWorkbook, rangeStringWorkbook) = ExcelHelper.GetSheetNameAndRange(namedRangeValue);
            var (sheetNameLocal, rangeStringLocal) = ExcelHelper.GetSheetNameAndRange(namedRangeLocal);

            // Different sheet names?
            if (sheetNameWorkbook != sheetNameLocal)
            {
                if (result.ExcelRange.Worksheet == sheetNameWorkbook)
                {
                    return namedRange.ToWorkbookScope();
                }
                else if (result.ExcelRange.Worksheet == sheetNameLocal)
                {
                    return namedRange;
                }
                else
                {
                    throw new NamedRangeNotFoundException(namedRange.FullName);
                }
            }

            // Same sheet names

            var rangeWorkbook = ExcelHelper.Parse(rangeStringWorkbook);
            // A definition that cannot be parsed as a range cannot be compared, so the name counts
            // as not found.
            if (rangeWorkbook is null)
            {
                throw new NamedRangeNotFoundException(namedRange.FullName);
            }

            var rangeLocal = ExcelHelper.Parse(rangeStringLocal);
            if (rangeLocal is null)
            {
                throw new NamedRangeNotFoundException(namedRange.FullName);
            }

            var range = result.ExcelRange.Range;

            // Both definitions are shifted by the copied range's start minus one. For example, a
            // copy starting at column 3, row 5 gives a column offset of 2 and a row offset of 4.
            rangeWorkbook = rangeWorkbook.Offset(columnOffset: range.Columns.Start - 1, rowOffset: range.Rows.Start - 1);
            rangeLocal = rangeLocal.Offset(columnOffset: range.Columns.Start - 1, rowOffset: range.Rows.Start - 1);

            // Are the ranges actually different?
            if (!rangeWorkbook.IsDataEqual(rangeLocal))
            {
                // When the definitions differ, the one equal to the copied range picks the scope.
                if (rangeWorkbook.IsDataEqual(range))
                {
                    return namedRange.ToWorkbookScope();
                }
                else if (rangeLocal.IsDataEqual(range))
                {
                    return namedRange;
                }
                else
                {
                    throw new NamedRangeNotFoundException(namedRange.FullName);
                }
            }

            // Equal definitions make either choice equivalent, and the local one is kept.
            return namedRange;
        }
    }
}
