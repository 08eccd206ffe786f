/*
 * Reads rectangular cell ranges from an Excel workbook through COM interop and turns each cell
 * into a ContentCell with text content and optional font, alignment and background styling. Read
 * rents the workbook once for the whole request and reads each component in turn. Each component's
 * address is resolved and checked against size limits, and any scenario values are written into
 * the sheet and recalculated. The component is then read either in bulk via Value2 (values only)
 * or cell by cell with styles. Column and row key definitions come from the request's mapping
 * strategy. Every COM object obtained along the way is released in a finally block, and the
 * workbook goes back to the resolver after every request.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Dratanor.Data.Excel;
using Dratanor.Foundation;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Reading.Excel;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Office.InteropServices;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Logging;
using Microsoft.Office.Interop.Excel;
using ExcelRange = Microsoft.Office.Interop.Excel.Range;
using Range = Dratanor.Data.Primitives.Excel.Range;
using XlReferenceStyle = Dratanor.Data.Primitives.Excel.XlReferenceStyle;

namespace Dratanor.Data.Readers.Excel
{
    public sealed class ExcelInteropDataReader : IExcelDataReader
    {
        /// <summary>
        /// Parses a cell's Excel number format string; used only when the reading instruction asks
        /// for number formats.
        /// </summary>
        private readonly IExcelNumberFormatParser _excelNumberFormatParser;

        /// <summary>
        /// Turns a request's range, which may be a named range or address, into a concrete
        /// worksheet name plus row and column spans.
        /// </summary>
        private readonly IExcelRangeService _excelRangeService;

        /// <summary>
        /// Passed to WorkbookPath.FromFilePath to build the path that identifies the workbook to
        /// rent.
        /// </summary>
        private readonly IFileService _fileService;

        /// <summary>
        /// Lends out open workbooks; every rented workbook must be handed back through Return,
        /// which Read does in its finally block.
        /// </summary>
        private readonly WorkbookResolver _workbookResolver;

        /// <summary>
        /// All four dependencies are required; a null argument throws ArgumentNullException right
        /// away rather than failing later inside a read.
        /// </summary>
        public ExcelInteropDataReader(
            IFileService fileService,
            WorkbookResolver workbookResolver,
            IExcelRangeService excelRangeService,
            IExcelNumberFormatParser excelNumberFormatParser)
        {
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            _workbookResolver = workbookResolver ?? throw new ArgumentNullException(nameof(workbookResolver));
            _excelRangeService = excelRangeService ?? throw new ArgumentNullException(nameof(excelRangeService));
            _excelNumberFormatParser =
                excelNumberFormatParser ?? throw new ArgumentNullException(nameof(excelNumberFormatParser));
        }

        /// <summary>
        /// Dispatches on the concrete strategy type because the two strategies share no method for
        /// this through the interface. A null strategy, or any other strategy type, throws
        /// NotSupportedException naming the type, or "&lt;null&gt;" when it is null.
        /// </summary>
        private ImmutableList<DataDimensionDefinition> CreateColumnDefinitions(
            IColumnDimensionSpan columns,
            XlReferenceStyle referenceStyle,
            IDataKeyMappingStrategy mappingStrategy)
        {
            switch (mappingStrategy)
            {
                case AbsoluteDataKeyMappingStrategy absoluteStrategy:
                    return (absoluteStrategy).CreateColumnDefinitions(columns, referenceStyle);
                case RelativeDataKeyMappingStrategy relativeStrategy:
                    return (relativeStrategy).CreateColumnDefinitions(columns, referenceStyle);
            }

            throw new NotSupportedException("The mapper type is not supported: [" + (mappingStrategy?.GetType().ToString() ?? "<null>") + "]");
        }

        /// <summary>
        /// Per-component failures of the three types handled in ReadAndWrap become error entries
        /// inside a successful result. Any other exception, including one from renting the
        /// workbook, turns the whole request into a single error result instead of being thrown.
        /// </summary>
        public IExcelReadResult Read(IExcelReadRequest request)
        {
            var readWriteMode = request.ReadWriteMode;

            IRentedWorkbook rentedWorkbook = null;
            try
            {
                // The workbook is rented once and shared by all components, so they read the same
                // open instance in order; scenario values written by an earlier component are
                // still present when later ones are read.
                rentedWorkbook = _workbookResolver.Rent(WorkbookPath.FromFilePath(request.FilePath, _fileService), readWriteMode);
                var components = request.Components;

                // The builder is sized to the component count, and results keep the same order as
                // request.Components.
                var builder = ImmutableArray.CreateBuilder<IExcelReadResultComponent>(components.Length);
                for (var i = 0; i < components.Length; i++)
                {
                    var resultComponent = ReadAndWrap(rentedWorkbook, components[i]);
                    builder.Add(resultComponent);
                }

                return ExcelReadResult.FromSuccess(builder.ToImmutable());
            }
            catch (Exception e)
            {
                return ExcelReadResult.FromError(e, request);
            }
            finally
            {
                // Rent may have thrown before assigning, in which case there is nothing to return
                // to the resolver.
                if (rentedWorkbook != null)
                {
                    _workbookResolver.Return(rentedWorkbook);
                }
            }
        }

        /// <summary>
        /// Only RangeExceedsLegalReadSizeException, WorksheetNotFoundException and
        /// InvalidNamedRangeException are caught here. Anything else escapes to Read and fails
        /// every component of the request, including ones already read successfully.
        /// </summary>
        private IExcelReadResultComponent ReadAndWrap(
            IRentedWorkbook rentedWorkbook,
            IExcelReadRequestComponent request)
        {
            try
            {
                return ExcelReadResultComponent.FromSuccess(Read(rentedWorkbook, request), request);
            }
            catch (Exception e) when (e is RangeExceedsLegalReadSizeException || e is WorksheetNotFoundException
                                          || e is InvalidNamedRangeException)
            {
                return ExcelReadResultComponent.FromError(e, request);
            }
        }

        /// <summary>
        /// Each value is written by 1-based worksheet row and column. The worksheet is recalculated
        /// once after all writes so that formulas depending on those cells show updated results
        /// before the range is read. With no scenario values the method returns early, so no
        /// recalculation is triggered.
        /// </summary>
        private void PushScenarioValues(
            Microsoft.Office.Interop.Excel.Worksheet com_worksheet,
            ExcelRange com_cells,
            ImmutableArray<ExcelScenarioValue> scenarioValues)
        {
            if (scenarioValues.Length <= 0)
            {
                return;
            }
            foreach (var scenarioValue in scenarioValues)
            {
                ExcelRange cell = null;
                try
                {
                    // The indexer returns a new COM Range for one cell; it is released after each
                    // write so one reference is not held per scenario value.
                    cell = com_cells[scenarioValue.Row, scenarioValue.Col];
                    cell.Value = scenarioValue.Value;
                }
                finally
                {
                    Marshal.IfComObjectThenRelease(cell);
                }
            }

            com_worksheet.Calculate();
        }

        /// <summary>
        /// Mirror of CreateColumnDefinitions for rows, with the same dispatch and the same
        /// NotSupportedException for null or unknown strategy types.
        /// </summary>
        private ImmutableList<DataDimensionDefinition> CreateRowDefinitions(
            IRowDimensionSpan rows,
            XlReferenceStyle referenceStyle,
            IDataKeyMappingStrategy mappingStrategy)
        {
            switch (mappingStrategy)
            {
                case AbsoluteDataKeyMappingStrategy absoluteStrategy:
                    return (absoluteStrategy).CreateRowDefinitions(rows, referenceStyle);
                case RelativeDataKeyMappingStrategy relativeStrategy:
                    return (relativeStrategy).CreateRowDefinitions(rows, referenceStyle);
            }

            throw new NotSupportedException("The mapper type is not supported: [" + (mappingStrategy?.GetType().ToString() ?? "<null>") + "]");
        }

        /// <summary>
        /// Reads a single cell from Excel including its text style and interior style depending on instruction.
        /// </summary>
        private ContentCell ReadContent(
            int idxRow,
            int idxCol,
            ExcelRange com_cells,
            ReadingInstruction readingInstruction,
            TextStyle rangeTextStyle,
            InteriorStyle rangeInteriorStyle)
        {
            // The cell's COM object is released in the finally block, so it is freed even when
            // CreateContent throws for an unsupported value type.
            ExcelRange com_cell = null;
            try
            {
                com_cell = com_cells[idxRow, idxCol];
                // Passes the whole cells collection so an empty cell inside a merged area can pick
                // up the value of the area's top-left cell.
                var value = ReadValue(com_cell, com_cells);
                // The range-level styles are passed as parents: any property already set on them
                // is reused, and the cell is only asked for the properties that came back unset.
                var textStyle = ReadTextStyle(com_cell, readingInstruction.TextStyleReadFlag, rangeTextStyle);
                var content = CreateContent(value, textStyle, readingInstruction.NumberFormats, com_cell);
                var interiorStyle = ReadInteriorStyle(com_cell, readingInstruction.InteriorStyleReadFlag, rangeInteriorStyle);
                return new ContentCell(content, interiorStyle);
            }
            finally
            {
                Marshal.IfComObjectThenRelease(com_cell);
            }
        }

        /// <summary>
        /// Maps a raw Value2 result to text content. Null gives EmptyRun.Default, and a string goes
        /// through ExcelDataParser. A double becomes a NumberRun, formatted from the cell's number
        /// format when readNumberFormat is true, and a bool becomes a BooleanRun. Ints are how
        /// Excel reports cell errors: the seven listed codes become their error text. An unlisted
        /// int breaks out, fails every case of the second switch, and throws NotSupportedException,
        /// as does any other type.
        /// </summary>
        private ITextContent CreateContent(
            object value,
            TextStyle textStyle,
            bool readNumberFormat,
            ExcelRange com_cell = null)
        {
            if (value == null)
            {
                return EmptyRun.Default;
            }

            switch (value)
            {
                case int _ when value is int:
                    var code = (int) value;
                    switch (code)
                    {
                        // Each error code is returned as its literal error text in a TextRun with
                        // the cell's text style, so formula errors read as text rather than
                        // numbers.
                        case -2146826281:
                            return new TextRun("#Div/0!", textStyle);
                        case -2146826246:
                            return new TextRun("#N/A", textStyle);
                        case -2146826259:
                            return new TextRun("#Name?", textStyle);
                        case -2146826288:
                            return new TextRun("#Null!", textStyle);
                        case -2146826252:
                            return new TextRun("#Num!", textStyle);
                        case -2146826265:
                            return new TextRun("#Ref!", textStyle);
                        case -2146826273:
                            return new TextRun("#Value!", textStyle);
                    }

                    // An unrecognised int leaves the first switch here and reaches the default
                    // branch of the second switch, which throws.
                    break;
                case string _:
                    var s = (string) value;
                    return ExcelDataParser.CreateTextContent(textStyle, s);
            }

            switch (value)
            {
                case double _ when value is double:
                {
                    var d = (double) value;
                    if (readNumberFormat)
                    {
                        // NumberFormat is read from the cell itself, so this path needs com_cell;
                        // ReadValuesOnly always passes false and never gets here.
                        string format = com_cell.NumberFormat;
                        ITextContent content;
                        try
                        {
                            var f = _excelNumberFormatParser.Parse(format);
                            content = ExcelDataParser.ReadDouble(d, textStyle, f);
                        }
                        catch (Exception e)
                        {
                            Logger.Log(e);
                            // Fallback to pure number
                            content = new NumberRun(new Number(d, CompositeNumberFormat.Default), textStyle);
                        }

                        return content;
                    }

                    // When formats are not read, the number uses the default format and keeps the
                    // supplied textStyle.
                    return new NumberRun(new Number(d, CompositeNumberFormat.Default), textStyle);
                }
                // Excel booleans arrive as bool in Value2 and keep the cell's text style.
                case bool _ when value is bool:
                    var flag = (bool) value;
                    return new BooleanRun(flag, textStyle);
                default:
                    throw new NotSupportedException($"The value type '{(value.GetType())} is currently not supported");
            }
        }

        /// <summary>
        /// Reads the value of a cell and falls back to merged parent cell.
        /// </summary>
        private static object ReadValue(ExcelRange com_cell, ExcelRange com_cells)
        {
            // Value2 returns the raw value without currency or date conversion; only when it is
            // null is the cell checked for membership in a merged area.
            var value = com_cell.Value2;
            return value ?? ReadMergedCellValue(com_cell, com_cells);
        }

        /// <summary>
        /// Overload for the bulk path: the value already comes from the Value2 array, and only when
        /// it is null is a COM cell fetched from the selected range by its 1-based position. That
        /// cell is then checked for a merged area, using the worksheet cells to reach the area's
        /// top-left cell.
        /// </summary>
        private static object ReadValue(
            object value,
            int columnIndex,
            int rowIndex,
            ExcelRange com_selectedRange,
            ExcelRange com_worksheetRange)
        {
            if (value != null)
            {
                return value;
            }
            
            {
                ExcelRange com_cell = null;
                try
                {
                    // rowIndex and columnIndex here are positions inside the selected range, not
                    // worksheet coordinates; the Range indexer resolves them relative to the
                    // range's top-left cell.
                    com_cell = com_selectedRange[rowIndex, columnIndex];
                    return ReadMergedCellValue(com_cell, com_worksheetRange);
                }
                finally
                {
                    Marshal.IfComObjectThenRelease(com_cell);
                }
            }
        }

        /// <summary>
        /// Opens the named worksheet, applies scenario values, reads the Excel application's
        /// reference style, and chooses the bulk or cell-by-cell path. The order matters: scenario
        /// values must be pushed and recalculated before any cell is read, or formulas would still
        /// show their old results.
        /// </summary>
        private RawData<ContentCell> Read(
            IRentedWorkbook workbook,
            string worksheet,
            Range excelRange,
            IDataKeyMappingStrategy mappingStrategy,
            ReadingInstruction readingInstruction,
            ImmutableArray<ExcelScenarioValue> scenarioValues)
        {
            // Checked up front so a missing strategy fails before any COM objects are acquired or
            // scenario values are written.
            if (mappingStrategy == null)
            {
                throw new ArgumentNullException(nameof(mappingStrategy));
            }

            var excelWorkbook = workbook.UnwrapUnsafe();

            Microsoft.Office.Interop.Excel.Application com_excelApplication = null;
            Sheets com_sheets = null;
            Microsoft.Office.Interop.Excel.Worksheet com_worksheet = null;
            ExcelRange com_worksheetCells = null;
            try
            {
                com_excelApplication = excelWorkbook.Application;
                com_sheets = excelWorkbook.Worksheets;
                try
                {
                    // Any failure of the sheet lookup, such as an unknown name, is reported as
                    // WorksheetNotFoundException, which ReadAndWrap turns into a per-component
                    // error.
                    com_worksheet = com_sheets[worksheet];
                }
                catch
                {
                    throw new WorksheetNotFoundException(worksheet);
                }

                com_worksheetCells = com_worksheet.Cells;

                PushScenarioValues(com_worksheet, com_worksheetCells, scenarioValues);

                // The interop reference style value is cast straight to the local enum of the same
                // name and only feeds the column and row definitions.
                var referenceStyle = (XlReferenceStyle) com_excelApplication.ReferenceStyle;
                if (readingInstruction.IsValuesOnly)
                {
                    return ReadValuesOnly(excelRange, com_worksheet, com_worksheetCells, referenceStyle,
                        mappingStrategy);
                }


                return ReadWithInstruction(excelRange, com_worksheetCells, readingInstruction, referenceStyle, mappingStrategy);
            }
            finally
            {
                // COM objects are released in the reverse of the order they were acquired; every
                // one of them may still be null if an earlier step threw.
                Marshal.IfComObjectThenRelease(com_worksheetCells);
                Marshal.IfComObjectThenRelease(com_worksheet);
                Marshal.IfComObjectThenRelease(com_sheets);
                Marshal.IfComObjectThenRelease(com_excelApplication);
            }
        }

        /// <summary>
        /// Resolves the request's range to a worksheet and concrete range, rejects ranges over the
        /// fixed size limits, then delegates to the worker overload with the request's strategy,
        /// instruction and scenario values.
        /// </summary>
        private RawData<ContentCell> Read(IRentedWorkbook workbook, IExcelReadRequestComponent readRequest)
        {
            var range = readRequest.Range;
            var resolvedRange = _excelRangeService.ResolveAddress(workbook, range);

            // Limits: at most 2048 rows, 2048 columns and 12288 cells. A full 2048 by 2048 range
            // therefore still fails the cell limit; with 2048 rows, at most 6 columns fit (2048 ×
            // 6 = 12288).
            var maxColumns = 2048;
            var maxRows = 2048;
            var maxCells = 12288;
            var excelRange = resolvedRange.Range;
            var worksheet = resolvedRange.Worksheet;
            ValidateRange(excelRange, maxColumns, maxRows, maxCells);

            return Read(workbook, worksheet, excelRange, readRequest.MappingStrategy, readRequest.ReadingInstruction,
                readRequest.ScenarioValues);
        }

        /// <summary>
        /// Checks run in the order rows, columns, cells, so the exception reports the first limit
        /// broken. For example, 3000 rows by 10 columns reports Row, while 100 rows by 200 columns
        /// passes the first two checks and reports Cells because 20000 &gt; 12288.
        /// </summary>
        private void ValidateRange(Range excelRange, int maxColumns, int maxRows, int maxCells)
        {
            var rowCount = excelRange.Rows.Count;
            var columnCount = excelRange.Columns.Count;
            var cellCount = rowCount * columnCount;

            if (rowCount > maxRows)
            {
                throw new RangeExceedsLegalReadSizeException(ExceedType.Row, maxRows, rowCount);
            }

            if (columnCount > maxColumns)
            {
                throw new RangeExceedsLegalReadSizeException(ExceedType.Column, maxColumns, columnCount);
            }

            if (cellCount > maxCells)
            {
                throw new RangeExceedsLegalReadSizeException(ExceedType.Cells, maxCells, cellCount);
            }
        }

        /// <summary>
        /// Fetches the whole range in one Value2 call, which is much cheaper than visiting cells
        /// one at a time. All styles are left empty and number formats are not read. Null entries
        /// still fall back to merged-area values through ReadValue.
        /// </summary>
        private RawData<ContentCell> ReadValuesOnly(
            Range excelRange,
            Microsoft.Office.Interop.Excel.Worksheet com_worksheet,
            ExcelRange com_worksheetCells,
            XlReferenceStyle referenceStyle,
            IDataKeyMappingStrategy mappingStrategy)
        {
            var columnCount = excelRange.Columns.Count;
            var rowCount = excelRange.Rows.Count;
            var rawDataBuilder = new RawData<ContentCell>.Builder(columnCount, rowCount);

            ExcelRange com_startCell = null;
            ExcelRange com_endCell = null;
            ExcelRange com_selectedRange = null;
            try
            {
                // Start and End are used as worksheet row and column numbers to pick the corner
                // cells that span the selected range.
                com_startCell = com_worksheetCells[excelRange.Rows.Start, excelRange.Columns.Start];
                com_endCell = com_worksheetCells[excelRange.Rows.End, excelRange.Columns.End];
                com_selectedRange = com_worksheet.Range[com_startCell, com_endCell];
                object[,] values;
                // For a single cell, Value2 returns a scalar instead of an array. It is wrapped in
                // a 1x1 array with lower bounds of 1 so the loop below can treat both cases the
                // same way.
                if (columnCount == 1 && rowCount == 1)
                {
                    values = (object[,]) Array.CreateInstance(typeof(object), new[] {1, 1}, new[] {1, 1});
                    values[1, 1] = com_selectedRange.Value2;
                }
                else
                {
                    values = com_selectedRange.Value2;
                }

                // Value2 arrays are 1-based and ordered [row, column], so the loops run from 1 to
                // GetLength inclusive.
                for (var indexRow = 1;
                     indexRow <= values.GetLength(0);
                     ++indexRow)
                {
                    for (var indexCol = 1;
                         indexCol <= values.GetLength(1);
                         ++indexCol)
                    {
                        var value = ReadValue(values[indexRow, indexCol], indexCol, indexRow, com_selectedRange,
                            com_worksheetCells);
                        var content = CreateContent(value, TextStyle.Empty, false);
                        // The builder is indexed [column, row] from zero; for example, array
                        // element [2, 3] is stored at builder[2, 1] (column 3, row 2).
                        rawDataBuilder[indexCol - 1, indexRow - 1] = new ContentCell(content, InteriorStyle.Empty);
                    }
                }
            }
            finally
            {
                Marshal.IfComObjectThenRelease(com_startCell);
                Marshal.IfComObjectThenRelease(com_endCell);
                Marshal.IfComObjectThenRelease(com_selectedRange);
            }

            // Definitions are built after the COM objects are released, since they only need the
            // span objects and the strategy.
            var columns = CreateColumnDefinitions(excelRange.Columns, referenceStyle, mappingStrategy);
            var rows = CreateRowDefinitions(excelRange.Rows, referenceStyle, mappingStrategy);
            return rawDataBuilder.ToImmutable(columns, rows);
        }

        /// <summary>
        /// Reads cell by cell, column by column. It first reads a style for the whole cells
        /// collection and then passes it to every cell as a parent style. A property that has the
        /// same value across that collection, such as bold everywhere, is then taken from the
        /// parent, so cells are not asked for it again.
        /// </summary>
        private RawData<ContentCell> ReadWithInstruction(
            Range excelRange,
            ExcelRange com_cells,
            ReadingInstruction readingInstruction,
            XlReferenceStyle referenceStyle,
            IDataKeyMappingStrategy mappingStrategy)
        {
            var columnCount = excelRange.Columns.Count;
            var rowCount = excelRange.Rows.Count;
            var rawDataBuilder = new RawData<ContentCell>.Builder(columnCount, rowCount);

            // idxO1 counts columns from 0 while indexCol holds the worksheet column number. For
            // example, with columns 3 to 5 and rows 2 to 3, builder[0, 0] comes from worksheet
            // cell (2, 3) and builder[2, 1] from (3, 5).
            var idxO1 = 0;
            // When a property differs across the collection, Excel reports it as DBNull, which
            // becomes null here; each cell is then asked for it individually.
            var rangeTextStyle = ReadTextStyle(com_cells, readingInstruction.TextStyleReadFlag);
            var rangeInteriorStyle = ReadInteriorStyle(com_cells, readingInstruction.InteriorStyleReadFlag);
            foreach (var indexCol in excelRange.Columns)
            {
                var indexRow = 0;
                foreach (var idx in excelRange.Rows)
                {
                    rawDataBuilder[idxO1, indexRow] =
                        ReadContent(idx, indexCol, com_cells, readingInstruction, rangeTextStyle, rangeInteriorStyle);
                    indexRow++;
                }

                idxO1++;
            }

            var columns = CreateColumnDefinitions(excelRange.Columns, referenceStyle, mappingStrategy);
            var rows = CreateRowDefinitions(excelRange.Rows, referenceStyle, mappingStrategy);
            return rawDataBuilder.ToImmutable(columns, rows);
        }

        /// <summary>
        /// Try to read the value from a merged excel cell
        /// </summary>
        /// <param name="com_cell">The cell range that may be a member of the merged area.</param>
        /// <param name="com_worksheetCells">The cells of the worksheet.</param>
        private static object ReadMergedCellValue(ExcelRange com_cell, ExcelRange com_worksheetCells)
        {
            // For a cell outside any merged area, MergeArea is the cell itself with Count 1, so
            // null is returned. For a merged area, Row and Column give its top-left cell, which is
            // the only cell in the area that holds the value.
            var mergedCell = com_cell.MergeArea;
            try
            {
                if (mergedCell != null && mergedCell.Count > 1)
                {
                    ExcelRange com_mergedCell = null;
                    try
                    {
                        var row = mergedCell.Row;
                        var column = mergedCell.Column;
                        com_mergedCell = com_worksheetCells[row, column];
                        return com_mergedCell.Value2;
                    }
                    finally
                    {
                        Marshal.IfComObjectThenRelease(com_mergedCell);
                    }
                }

                return null;

            }
            finally
            {
                // The MergeArea object is released in every case, including the early return with
                // the top-left cell's value.
                Marshal.IfComObjectThenRelease(mergedCell);
            }
        }

        /// <summary>
        /// Font properties are read before alignment into a single builder. A flag or parent that
        /// leaves a property unset keeps it at the builder's default.
        /// </summary>
        private static TextStyle ReadTextStyle(ExcelRange com_cell, TextStyleReadFlag textStyleReadFlag, TextStyle parentTextStyle = null)
        {
            var builder = new TextStyle.Builder();

            ReadFont(com_cell, textStyleReadFlag, parentTextStyle, builder);
            ReadAlignment(com_cell, textStyleReadFlag, parentTextStyle, builder);

            return builder.ToImmutable();
        }

        /// <summary>
        /// A background equal to Transparent is stored as null. Because ReadBackgroundColor maps
        /// white to Transparent, white cells and cells with no readable colour index both end up
        /// with no background.
        /// </summary>
        private static InteriorStyle ReadInteriorStyle(ExcelRange com_cell, InteriorStyleReadFlag interiorStyleReadFlag,
            InteriorStyle parentInteriorStyle = null)
        {
            var background = ReadBackgroundColor(com_cell, interiorStyleReadFlag, parentInteriorStyle);
            if (background == Colors.Transparent)
            {
                background = null;
            }

            return new InteriorStyle(nullableBackgroundColor: background);
        }

        private static void ReadFont(
            ExcelRange com_cell,
            TextStyleReadFlag textStyleReadFlag,
            TextStyle parentTextStyle,
            TextStyle.Builder builder)
        {
            // Lazy defers fetching the Font COM object until a property actually needs it. If
            // every property comes from the parent or is disabled by the flags, no Font object is
            // created and there is nothing to release.
            var com_font = new Lazy<Microsoft.Office.Interop.Excel.Font>(() => com_cell.Font);
            try
            {
                builder.IsBold = ReadBold(parentTextStyle, textStyleReadFlag, com_font);
                builder.IsItalic = ReadItalic(parentTextStyle, textStyleReadFlag, com_font);
                builder.IsUnderline = ReadUnderline(parentTextStyle, textStyleReadFlag, com_font);
                builder.FontFamily = ReadFontFamily(parentTextStyle, textStyleReadFlag, com_font);
                builder.FontSize = ReadFontSize(parentTextStyle, textStyleReadFlag, com_font);
                builder.ForegroundColor = ReadForegroundColor(parentTextStyle, textStyleReadFlag, com_font);
            }
            finally
            {
                if (com_font.IsValueCreated)
                {
                    Marshal.IfComObjectThenRelease(com_font.Value);
                }
            }
        }

        /// <summary>
        /// Precedence, as in each font reader below: a value already on the parent style wins, then
        /// a cleared flag leaves the property unset, and only then is the cell queried. A DBNull
        /// result (mixed alignment) leaves it unset.
        /// </summary>
        private static void ReadAlignment(ExcelRange com_cell, TextStyleReadFlag textStyleReadFlag,
            TextStyle parentTextStyle, TextStyle.Builder builder)
        {
            if (parentTextStyle?.HorizontalAlignment != null)
            {
                builder.HorizontalAlignment = parentTextStyle.HorizontalAlignment.Value;
                return;
            }

            if ((textStyleReadFlag & TextStyleReadFlag.HorizontalAlignment) == 0)
            {
                return;
            }

            var value = com_cell.HorizontalAlignment;
            if (Convert.IsDBNull(value))
            {
                return;
            }
            
            // Right, Left and Justify are mapped directly. Every other XlHAlign, and any
            // non-DBNull value that is not an XlHAlign, becomes Center.
            if (value is XlHAlign align)
            {
                switch (align)
                {
                    case XlHAlign.xlHAlignRight:
                        builder.HorizontalAlignment = TextAlignment.Right;
                        break;
                    case XlHAlign.xlHAlignLeft:
                        builder.HorizontalAlignment = TextAlignment.Left;
                        break;
                    case XlHAlign.xlHAlignJustify:
                        builder.HorizontalAlignment = TextAlignment.Justify;
                        break;
                    default:
                        builder.HorizontalAlignment = TextAlignment.Center;
                        break;
                }
            }
            else
            {
                builder.HorizontalAlignment = TextAlignment.Center;
            }
        }

        /// <summary>
        /// Returns the parent's value when set, null when the Bold flag is off or the font reports
        /// DBNull for mixed formatting, and otherwise the font's Bold value.
        /// </summary>
        private static bool? ReadBold(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            Lazy<Microsoft.Office.Interop.Excel.Font> com_font)
        {
            if (parentTextStyle?.IsBold != null)
            {
                return parentTextStyle.IsBold;
            }

            if ((textStyleReadFlag & TextStyleReadFlag.Bold) == 0)
            {
                return null;
            }

            var value = com_font.Value.Bold;
            return Convert.IsDBNull(value) ? null : (bool?) value;
        }

        /// <summary>
        /// Same precedence as ReadBold, applied to Italic and gated by the Italic flag.
        /// </summary>
        private static bool? ReadItalic(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            Lazy<Microsoft.Office.Interop.Excel.Font> com_font)
        {
            if (parentTextStyle?.IsItalic != null)
            {
                return parentTextStyle.IsItalic;
            }

            if ((textStyleReadFlag & TextStyleReadFlag.Italic) == 0)
            {
                return null;
            }

            var value = com_font.Value.Italic;
            return Convert.IsDBNull(value) ? null : (bool?) value;
        }

        /// <summary>
        /// Any underline style other than none, such as single or double, counts as underlined;
        /// DBNull for mixed formatting gives null.
        /// </summary>
        private static bool? ReadUnderline(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            Lazy<Microsoft.Office.Interop.Excel.Font> com_font)
        {
            if (parentTextStyle?.IsUnderline != null)
            {
                return parentTextStyle.IsUnderline;
            }

            if ((textStyleReadFlag & TextStyleReadFlag.Underline) == 0)
            {
                return null;
            }

            var value = com_font.Value.Underline;
            if (Convert.IsDBNull(value))
            {
                return null;
            }
            else
            {
                return (XlUnderlineStyle) value != XlUnderlineStyle.xlUnderlineStyleNone;
            }
        }

        /// <summary>
        /// Uses Maybe rather than null. The parent's family is reused only when it has a value;
        /// otherwise the font name is wrapped in an ImmutableFontFamily, and DBNull gives
        /// Maybe.Empty.
        /// </summary>
        private static Maybe<ImmutableFontFamily> ReadFontFamily(TextStyle parentTextStyle,
            TextStyleReadFlag textStyleReadFlag, Lazy<Microsoft.Office.Interop.Excel.Font> com_font)
        {
            if (parentTextStyle != null && parentTextStyle.FontFamily.HasValue)
            {
                return parentTextStyle.FontFamily;
            }

            if ((textStyleReadFlag & TextStyleReadFlag.FontFamily) == 0)
            {
                return Maybe<ImmutableFontFamily>.Empty;
            }

            var value = com_font.Value.Name;
            return Convert.IsDBNull(value)
                ? Maybe<ImmutableFontFamily>.Empty
                : new ImmutableFontFamily((string) (value));
        }

        /// <summary>
        /// Same precedence as the other font readers; the size comes back from the font as a point
        /// size, or DBNull when it is mixed.
        /// </summary>
        private static double? ReadFontSize(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            Lazy<Microsoft.Office.Interop.Excel.Font> com_font)
        {
            if (parentTextStyle?.FontSize != null)
            {
                return parentTextStyle.FontSize;
            }

            if ((textStyleReadFlag & TextStyleReadFlag.FontSize) == 0)
            {
                return null;
            }

            var value = com_font.Value.Size;
            return Convert.IsDBNull(value) ? null : (double?) value;
        }

        /// <summary>
        /// The font colour arrives as an int in BGR order and is converted by ConvertColor; DBNull
        /// for mixed colours gives null.
        /// </summary>
        private static Color? ReadForegroundColor(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            Lazy<Microsoft.Office.Interop.Excel.Font> com_font)
        {
            if (parentTextStyle?.ForegroundColor != null)
            {
                return parentTextStyle.ForegroundColor;
            }

            if ((textStyleReadFlag & TextStyleReadFlag.ForegroundColor) == 0)
            {
                return null;
            }

            var value = com_font.Value.Color;
            return Convert.IsDBNull(value) ? null : (Color?) ConvertColor((int) value);
        }

        /// <summary>
        /// Excel packs colour as blue in bits 16 to 23, green in 8 to 15 and red in 0 to 7. For
        /// example, 255 (0x0000FF) gives R=255, G=0, B=0 (red), and 0xFF0000 gives blue.
        /// </summary>
        private static Color ConvertColor(int bgr)
        {
            return Color.FromRgb((byte) bgr, (byte) (bgr >> 8), (byte) (bgr >> 16));
        }

        /// <summary>
        /// The parent background wins when set; otherwise the Background flag decides whether the
        /// cell's interior is queried at all.
        /// </summary>
        private static Color? ReadBackgroundColor(
            ExcelRange com_cell,
            InteriorStyleReadFlag interiorStyleReadFlag,
            InteriorStyle parentInteriorStyle)
        {
            if (parentInteriorStyle?.Background != null)
            {
                return parentInteriorStyle.Background;
            }

            if ((interiorStyleReadFlag & InteriorStyleReadFlag.Background) == 0)
            {
                return null;
            }

            return ReadBackgroundColor(com_cell);
        }

        /// <summary>
        /// Returns null when no colour index can be read, Transparent for white, and otherwise the
        /// interior colour converted from BGR to RGB. The Interior COM object is released in every
        /// case, including the early return.
        /// </summary>
        private static Color? ReadBackgroundColor(ExcelRange com_cell)
        {
            var com_interior = com_cell.Interior;
            Color? result;
            try
            {
                // The colour index only decides whether a colour is read at all; when it is
                // unavailable, the Color property is never touched.
                int? colorIndex = ReadColorIndex(com_interior);
                if (colorIndex == null)
                {
                    return null;
                }


                var bgr = (int) com_interior.Color;

                // Detect if color is white by default
                if (bgr == 16777215)
                {
                    result = Colors.Transparent;
                }
                else
                {
                    result = Color.FromRgb((byte) bgr, (byte) (bgr >> 8), (byte) (bgr >> 16));
                }
            }
            finally 
            {
                Marshal.IfComObjectThenRelease(com_interior);
            }

            return result;
        }

        /// <summary>
        /// Returns null both for DBNull, which a multi-cell range with differing fills reports, and
        /// for any exception thrown while reading ColorIndex, so a failure here only drops the
        /// background instead of failing the read.
        /// </summary>
        private static int? ReadColorIndex(Interior com_interior)
        {
            try
            {
                var result = com_interior.ColorIndex;
                if (Convert.IsDBNull(result))
                {
                    return null;
                }

                int colorIndex = (int)result;
                return colorIndex;
            }
            catch
            {
                return null;
            }
        }
    }
}
