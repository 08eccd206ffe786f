/*
 * Turns Excel range selections into SafeRange values, which hold the workbook full name, the sheet
 * name and 1-based column and row spans, and lets the user pick a range through Excel's InputBox.
 * InputBoxAsync first calls TryActivateRange, which brings up the workbook's first window, finds
 * the sheet with GetWorksheetUnsafe and selects the current range with SelectRange. It then shows
 * the InputBox and converts the returned Range with ParseRange. GetActiveRange reads the live
 * selection through GetActiveRangeBounds instead. The methods share only the Application instance,
 * and intermediate COM objects are released in finally blocks, in the reverse order they were
 * obtained.
 */
namespace Dratanor.Excel {
    using System;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Collections.Immutable;
    using Microsoft.Office.Interop.Excel;
    using Marshal = Dratanor.Office.InteropServices.Marshal;
    using Dratanor.Excel.DTO;
    using Dratanor.ManagedWin32;
    using Dratanor.Data.Primitives;
    using Dratanor.Logging;

    public sealed class ExcelRangeService {
        /// <summary>
        /// The Excel application that every method reads from or drives; it is set once in the
        /// constructor and is never null.
        /// </summary>
        readonly Application _application;

        internal ExcelRangeService(Application application) { _application = application ?? throw new ArgumentNullException(nameof(application)); }

        /// <summary>
        /// Activates the window by its raw handle so that the worksheet and selection changes that
        /// follow happen in the window in front.
        /// </summary>
        void ActivateDocumentWindow(IntPtr documentWindow) { Win32.ActivateWindow(documentWindow); }
        (Int32 columnStart, Int32 columnEnd, Int32 rowStart, Int32 rowEnd) GetActiveRangeBounds() {
            Microsoft.Office.Interop.Excel.Window com_window = null;
            Microsoft.Office.Interop.Excel.Range com_ra = null, com_columns = null, com_rows = null;

            try {  
                com_window   = _application.UnsafeCom.ActiveWindow;
                com_ra       = com_window.RangeSelection;
                com_columns  = com_ra.Columns;
                com_rows     = com_ra.Rows;
    
                // The end index is the start plus the count minus one; for example, a selection
                // starting at column 3 and row 5, spanning 4 columns and 2 rows, gives columns 3
                // to 6 and rows 5 to 6.
                var columnStart = (Int32)com_ra.Column;
                var rowStart    = (Int32)com_ra.Row;
                var columnEnd   = columnStart + com_columns.Count - 1;
                var rowEnd      = rowStart    + com_rows.Count - 1;

                return (columnStart, columnEnd, rowStart, rowEnd);
            } finally {
                Marshal.IfComObjectThenRelease(com_columns);
                Marshal.IfComObjectThenRelease(com_rows);
                Marshal.IfComObjectThenRelease(com_ra);
                Marshal.IfComObjectThenRelease(com_window);
            }
        }
        /// <summary>
        /// The caller owns the returned worksheet and must release it; a null result means no sheet
        /// name matched.
        /// </summary>
        Worksheet GetWorksheetUnsafe(Microsoft.Office.Interop.Excel.Workbook com_workbook, String sheetName) {
            var com_worksheets = com_workbook.Worksheets;
            try {
                Worksheet com_worksheet = null;
                // Worksheets is indexed from 1 and the count is read once; the string == test is
                // an ordinal, case-sensitive comparison.
                for (Int32 length = com_worksheets.Count, i = 1; i <= length; i++) {
                    com_worksheet = com_worksheets[i];
                    var release = true;
                    try {
                        if (com_worksheet.Name is var name && name == sheetName) {
                            release = false;
                            return com_worksheet;
                        } //if
                    } finally {
                        // Only non-matching sheets are released here, so the matched sheet reaches
                        // the caller still alive.
                        if (release) Marshal.IfComObjectThenRelease(com_worksheet);
                    }
                } //for
                return null;
            } finally {
                Marshal.IfComObjectThenRelease(com_worksheets);
            }
        }

        [Obsolete("Temporary method since we don't track ranges yet")]
        public SafeRange GetActiveRange() {
            // Unlike ParseRange, this takes the workbook and sheet from the active ones, not from
            // the range itself.
            var workbook            = _application.Workbooks.GetActiveWorkbook();
            var worksheetName       = workbook.GetActiveWorksheetName();
            (var columnStart, var columnEnd, var rowStart, var rowEnd) = GetActiveRangeBounds();
            var columns             = new ConstrainedColumnSpan(new ExcelSpan(columnStart, columnEnd), ImmutableArray<ExcelSpan>.Empty);
            var rows                = new ConstrainedRowSpan(new ExcelSpan(rowStart, rowEnd), ImmutableArray<ExcelSpan>.Empty);
            return new SafeRange(workbook.FullName, worksheetName, columns, rows);
        }
        /// <summary>
        /// Does not release com_range; that stays the caller's job, as in InputBoxAsync.
        /// </summary>
        static SafeRange ParseRange(Microsoft.Office.Interop.Excel.Range com_range) {
            if (com_range == null) throw new ArgumentNullException(nameof(com_range));

            Worksheet com_worksheet = null;
            dynamic com_workbook = null; //This is a dynamic interop object which gets cast to a workbook, it needs to be tracked since we cast it
            Microsoft.Office.Interop.Excel.Range com_columns = null, com_rows = null;
            try {
                com_worksheet           = com_range.Worksheet;
                // Parent is typed as a late-bound object, so it is held in its own variable and
                // released in the finally block after the cast.
                com_workbook            = com_worksheet.Parent;
                var com_workbook_int    = (Microsoft.Office.Interop.Excel.Workbook)com_workbook;

                com_columns             = com_range.Columns;
                com_rows                = com_range.Rows;

                // Uses the same start-plus-count-minus-one arithmetic as GetActiveRangeBounds.
                var columnStart         = (Int32)com_range.Column;
                var rowStart            = (Int32)com_range.Row;
                var columnEnd           = columnStart + com_columns.Count - 1;
                var rowEnd              = rowStart    + com_rows.Count - 1;

                return new SafeRange(com_workbook_int.FullName, com_worksheet.Name, new ConstrainedColumnSpan(new ExcelSpan(columnStart, columnEnd), ImmutableArray<ExcelSpan>.Empty), new ConstrainedRowSpan(new ExcelSpan(rowStart, rowEnd), ImmutableArray<ExcelSpan>.Empty));
            } finally {
                Marshal.IfComObjectThenRelease(com_rows);
                Marshal.IfComObjectThenRelease(com_columns);
                Marshal.IfComObjectThenRelease(com_workbook);
                Marshal.IfComObjectThenRelease(com_worksheet);
            }
        }
        void SelectRange(Worksheet com_worksheet, SafeRange currentRange) {
            Microsoft.Office.Interop.Excel.Range com_cells = null, com_excelRangeDefinitionStart = null, com_excelRangeDefinitionEnd = null, com_ra = null;
            try {
                com_cells = com_worksheet.Cells;

                // Cells takes the row first and the column second, so the rows span supplies the
                // first index of each corner.
                com_excelRangeDefinitionStart = com_cells[((IDimensionSpan)currentRange.Rows).Start, ((IDimensionSpan)currentRange.Columns).Start];
                com_excelRangeDefinitionEnd = com_cells[((IDimensionSpan)currentRange.Rows).End, ((IDimensionSpan)currentRange.Columns).End];

                // The range is built from its two corner cells rather than from an address string.
                com_ra = com_worksheet.Range[com_excelRangeDefinitionStart, com_excelRangeDefinitionEnd];

                //Select the range first
                com_ra.Select();

                //Then select the range again, but we don't want to extend the range, so pass the start of the range (not the end of the range)
                //Not a big deal if we do extend, it just might override the range we selected before
                //it's the end results that matter anyway
                com_excelRangeDefinitionStart.Activate();
            } finally {
                Marshal.IfComObjectThenRelease(com_ra);
                Marshal.IfComObjectThenRelease(com_excelRangeDefinitionStart);
                Marshal.IfComObjectThenRelease(com_excelRangeDefinitionEnd);
                Marshal.IfComObjectThenRelease(com_cells);
            }
        }
        /// <summary>
        /// Returns false, and does not throw, when the workbook is not open, has no windows, has no
        /// sheet with the given name, or any COM call fails.
        /// </summary>
        bool TryActivateRange(SafeRange currentRange) {
            if (!_application.Workbooks.TryGetWorkbook(currentRange.FullName, out var workbook)) return false;
            var workbook_com                    = workbook.UnsafeCom;
            
            Microsoft.Office.Interop.Excel.Windows com_windows  = null;
            Microsoft.Office.Interop.Excel.Window com_window    = null;
            Worksheet com_worksheet             = null;
            Microsoft.Office.Interop.Excel.Range com_rows       = null;
            try {
                com_windows                     = workbook_com.Windows;

                // Windows is 1-based, so with a count of zero there is no window at index 1 to
                // take.
                if (com_windows.Count == 0) return false;
                com_window                      = com_windows[1];

                var documentWindowHwnd          = (IntPtr)com_window.Hwnd;
                
                // The window is activated before the sheet is looked up, so the sheet and
                // selection changes happen in the window in front.
                ActivateDocumentWindow(documentWindowHwnd);

                //Activate the worksheet and select the range
                com_worksheet                  = GetWorksheetUnsafe(workbook_com, currentRange.SheetName);
                
                if (com_worksheet == null) return false;
                
                // The sheet must be active before SelectRange, because Excel only selects ranges
                // on the active sheet.
                com_worksheet.Activate();
                SelectRange(com_worksheet, currentRange);
                return true;
            } catch (Exception ex) {
                // Each exception is logged and turned into false, so InputBoxAsync can still show
                // the input box.
                Logger.Log(ex);
                return false;
            } finally {
                Marshal.IfComObjectThenRelease(com_rows);
                Marshal.IfComObjectThenRelease(com_worksheet);
                Marshal.IfComObjectThenRelease(com_window);
                Marshal.IfComObjectThenRelease(com_windows);
            }
        }

        /// <summary>
        /// The task is already finished when it is returned, and a cancel throws
        /// TaskCanceledException straight to the caller instead of giving a faulted task.
        /// </summary>
        public Task<SafeRange> InputBoxAsync(SafeRange currentRange) {
            if (currentRange == null) throw new ArgumentNullException(nameof(currentRange));

            //Attempt to activate the target worksheet and select the current range
            //if it fails for any reason, we just continue with the input box and call it a day
            TryActivateRange(currentRange);

            Object com_returnValue = null;
            try {
                // With Type 8, Excel's InputBox returns a Range reference; when the user cancels,
                // it returns a non-Range value instead.
                com_returnValue = _application.UnsafeCom.InputBox(
                    Prompt:  "Select a range",
                    Title:   "Grunt",
                    Default: currentRange.ToExcelRange(),
                    Type: 8);

                if (com_returnValue is Microsoft.Office.Interop.Excel.Range com_range) {
                    return Task.FromResult(ParseRange(com_range));
                } else {
                    // Any non-Range result, such as the value returned on cancel, is reported as a
                    // cancellation.
                    throw new TaskCanceledException("No range selected.");
                }
            } finally { 
                // Releases the returned object, including the Range that ParseRange read from.
                Marshal.IfComObjectThenRelease(com_returnValue);
            }
        }

    }
}
