/*
 * Reads a worksheet range into a grid of parsed content cells and guesses a number format for each
 * series from the cells around it. Read takes the longer side as the data direction: a tall range
 * is read column by column, anything else row by row. The helpers find the first run of three
 * filled cells in each series. They sample the worksheet's formats from that point and use the
 * header row or column's own formats for series names. The builder is then finished with column
 * and row definitions made by the mapping strategy.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Excel.Extensions;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Reading.Excel;
using Dratanor.Excel.Augmentation;
using Grunt.Sources.Excel;
using Range = Dratanor.Excel.Augmentation.IRange;

namespace Dratanor.Data.Excel.Readers
{
    public sealed class HeuristicNumberFormatExcelDataReader : IExcelDataReader
    {
        private readonly IExcelDataParser _excelDataParser;
        private readonly IExcelPropertyReader _excelPropertyReader;
        private readonly IExcelReader _excelReader;

        public HeuristicNumberFormatExcelDataReader(IExcelPropertyReader excelPropertyReader,
                                                    IExcelDataParser excelDataParser,
                                                    IExcelReader excelReader)
        {
            _excelPropertyReader = excelPropertyReader;
            _excelDataParser = excelDataParser;
            _excelReader = excelReader;
        }

        /// <summary>
        /// Index 0 of each column holds its series name, parsed with that column's header format.
        /// Every later row uses the single guessed format of its column. Both format arrays need at
        /// least values.ColumnCount entries.
        /// </summary>
        private RawData<ContentCell>.Builder BuildColumnsFromNumberFormats(Range range,
                                                                           CellValueCollection values,
                                                                           RangeDefinition startRow,
                                                                           string[] seriesNamesNumberFormats,
                                                                           string[] dataNumberFormats,
                                                                           ReadingInstruction readingInstruction)
        {
            IBaselineAlignmentResult baselineAlignment = null;
            // Baseline (superscript or subscript) positions are read only for the header row and
            // passed to the parser for name cells. Data cells always get a null map.
            if (readingInstruction.IsSuperOrSubscript)
            {
                var aligmentRange = range.Worksheet.GetRange(startRow);
                baselineAlignment = _excelPropertyReader.ReadBaselineAlignmentIndices(aligmentRange);
            }

            var cells = new RawData<ContentCell>.Builder(values.ColumnCount, values.RowCount);
            // The RowCount > 0 check stops the loop from reading row 0 of a grid that has columns
            // but no rows.
            for (int i = 0; i < values.ColumnCount && values.RowCount > 0; i++)
            {
                var value = values.GetValue(i, 0);
                var baselineCharacterMap = baselineAlignment?.GetBaselineAlignmentsForCell(i, 0);

                var text = _excelDataParser.ParseObject(value, seriesNamesNumberFormats[i], TextStyle.Empty, baselineCharacterMap);
                cells[i, 0] = new ContentCell(text, InteriorStyle.Empty);
            }

            for (int i = 0; i < values.ColumnCount; i++)
            {
                var dimensionFormat = dataNumberFormats[i];
                for (int j = 1; j < values.RowCount; j++)
                {
                    var text = _excelDataParser.ParseObject(values.GetValue(i, j), dimensionFormat, TextStyle.Empty, null);
                    cells[i, j] = new ContentCell(text, InteriorStyle.Empty);
                }
            }

            return cells;
        }

        /// <summary>
        /// This mirrors BuildColumnsFromNumberFormats with the axes swapped. Column 0 holds series
        /// names, and each row i uses dataNumberFormats[i] for columns 1 onward.
        /// </summary>
        private RawData<ContentCell>.Builder BuildRowsFromNumberFormats(Range range,
                                                                        CellValueCollection values,
                                                                        RangeDefinition startColumn,
                                                                        string[] seriesNamesNumberFormats,
                                                                        string[] dataNumberFormats,
                                                                        ReadingInstruction readingInstruction)
        {
            IBaselineAlignmentResult baselineAlignment = null;
            if (readingInstruction.IsSuperOrSubscript)
            {
                var aligmentRange = range.Worksheet.GetRange(startColumn);
                baselineAlignment = _excelPropertyReader.ReadBaselineAlignmentIndices(aligmentRange);
            }

            var cells = new RawData<ContentCell>.Builder(values.ColumnCount, values.RowCount);
            for (int i = 0; i < values.RowCount && values.ColumnCount > 0; i++)
            {
                var value = values.GetValue(0, i);
                var baselineCharacterMap = baselineAlignment?.GetBaselineAlignmentsForCell(0, i);

                var text = _excelDataParser.ParseObject(value, seriesNamesNumberFormats[i], TextStyle.Empty, baselineCharacterMap);
                cells[0, i] = new ContentCell(text, InteriorStyle.Empty);
            }

            for (int i = 0; i < values.RowCount; i++)
            {
                var dimensionFormat = dataNumberFormats[i];
                for (int j = 1; j < values.ColumnCount; j++)
                {
                    var text = _excelDataParser.ParseObject(values.GetValue(j, i), dimensionFormat, TextStyle.Empty, null);
                    cells[j, i] = new ContentCell(text, InteriorStyle.Empty);
                }
            }

            return cells;
        }

        /// <summary>
        /// For each row, this returns the first column index at or after columnOffset where that
        /// cell and the next two are all non-null, or null if there is no such column. For example,
        /// the row values [x, null, 5, 6, 7] with offset 1 give 2.
        /// </summary>
        private static int?[] GetColumnDataStart(CellValueCollection values, int columnOffset, int maxColumnRead)
        {
            // This limits the scan to maxColumnRead - 1 columns. With offset 1 and maximum 30, the
            // scan covers columns 1 to 29.
            bool FewerColumnsThanMaximum(int i) => i - columnOffset + 1 < maxColumnRead;

            // The bounds checks come before each later access, so a run that would pass the last
            // column counts as not found.
            bool ThreeConsecutiveColumnsNotNull(int j, int i)
            {
                return values[j, i] != null
                    && j + 1 < values.ColumnCount
                    && values[j + 1, i] != null
                    && j + 2 < values.ColumnCount
                    && values[j + 2, i] != null;
            }

            var indices = new int?[values.RowCount];
            for (int i = 0; i < values.RowCount; i++)
            {
                indices[i] = default;
                for (int j = columnOffset; j < values.ColumnCount && FewerColumnsThanMaximum(j); j++)
                {
                    if (ThreeConsecutiveColumnsNotNull(j, i))
                    {
                        indices[i] = j;
                        break;
                    }
                }
            }

            return indices;
        }

        /// <summary>
        /// This is the column-wise twin of GetColumnDataStart. For each column it finds the first
        /// row at or after rowOffset that starts three non-null cells in a row, and scans at most
        /// maxRowRead - 1 rows.
        /// </summary>
        private static int?[] GetRowDataStart(CellValueCollection values, int rowOffset, int maxRowRead)
        {
            bool FewerRowsThanMaximum(int i) => i - rowOffset + 1 < maxRowRead;

            bool ThreeConsecutiveRowsNotNull(int j, int i)
            {
                return values[j, i] != null
                    && i + 1 < values.RowCount
                    && values[j, i + 1] != null
                    && i + 2 < values.RowCount
                    && values[j, i + 2] != null;
            }

            var indices = new int?[values.ColumnCount];
            for (int i = 0; i < values.ColumnCount; i++)
            {
                indices[i] = default;
                for (int j = rowOffset; j < values.RowCount && FewerRowsThanMaximum(j); j++)
                {
                    if (ThreeConsecutiveRowsNotNull(i, j))
                    {
                        indices[i] = j;
                        break;
                    }
                }
            }

            return indices;
        }

        /// <summary>
        /// Row 0 of the range is treated as series names. Each column's data format is guessed from
        /// the worksheet, starting where that column's data seems to begin.
        /// </summary>
        private RawData<ContentCell>.Builder ReadWithColumnsAsSeries(CellValueCollection values,
                                                                     Range range,
                                                                     ReadingInstruction readingInstruction)
        {
            var rangeDefinition = range.ToRangeDefinition();
            var rows = rangeDefinition.RowCount;
            var columns = rangeDefinition.ColumnCount;

            if (rows == 0 || columns == 0)
                throw new InvalidOperationException("Range cannot be zero-sized");

            var range1 = rangeDefinition.GetRow(rangeDefinition.StartRow);

            string[] formats1;
            // The header formats are read only when there is more than one column. A single-column
            // range gets one null format, and the parser receives that null for its name cell.
            if (columns > 1)
                formats1 = HeuristicNumberFormatReaderUtility.ReadRowNumberFormat(range.Worksheet, range1, 1);
            else
                formats1 = new string[columns];

            // Row 0 is skipped because it holds names, so data starts are searched from row 1.
            var dataStartForEachRow = GetRowDataStart(values, 1, 30);
            var numberFormats = new string[columns];
            for (int i = rangeDefinition.StartColumn; i <= rangeDefinition.EndColumn; i++)
            {
                // A column with no run of three filled cells falls back to row 1. The relative
                // index is shifted by StartRow to give a worksheet row; a start of 2 in a range at
                // StartRow 4 samples from row 6.
                int rowIndex = (dataStartForEachRow[i - rangeDefinition.StartColumn] ?? 1) + rangeDefinition.StartRow;
                var format = HeuristicNumberFormatReaderUtility.GetRepeatingColumnNumberFormat(range, i, rowIndex, 3, 30);
                numberFormats[i - rangeDefinition.StartColumn] = format;
            }

            return BuildColumnsFromNumberFormats(range, values, range1, formats1, numberFormats, readingInstruction);
        }

        /// <summary>
        /// Column 0 of the range is treated as series names, and each row's data format is guessed
        /// from the cells to its right.
        /// </summary>
        private RawData<ContentCell>.Builder ReadWithRowsAsSeries(CellValueCollection values,
                                                                  Range range,
                                                                  ReadingInstruction readingInstruction)
        {
            var rangeDefinition = range.ToRangeDefinition();
            var rows = rangeDefinition.RowCount;
            var columns = rangeDefinition.ColumnCount;

            if (rows == 0 || columns == 0)
                throw new InvalidOperationException("Range cannot be zero-sized");

            var range1 = rangeDefinition.GetColumn(rangeDefinition.StartColumn);

            string[] formats1;
            if (rows > 1)
                formats1 = HeuristicNumberFormatReaderUtility.ReadColumnNumberFormat(range.Worksheet, range1, 1);
            else
                formats1 = new string[rows];

            // These are data starts per row, searched from column 1 so the name column is skipped.
            var dataStartForEachRow = GetColumnDataStart(values, 1, 30);
            var numberFormats = new string[rows];
            for (int i = rangeDefinition.StartRow; i <= rangeDefinition.EndRow; i++)
            {
                int columnIndex = (dataStartForEachRow[i - rangeDefinition.StartRow] ?? 1) + rangeDefinition.StartColumn;
                var format = HeuristicNumberFormatReaderUtility.GetRepeatingRowNumberFormat(range, i, columnIndex, 3, 30);
                numberFormats[i - rangeDefinition.StartRow] = format;
            }

            return BuildRowsFromNumberFormats(range, values, range1, formats1, numberFormats, readingInstruction);
        }

        public RawData<ContentCell> Read(Range range, IExcelReadParameters parameters)
        {
            var values = range.Values;
            var rows = values.RowCount;
            var columns = values.ColumnCount;
            var instruction = parameters.ReadingInstruction;

            RawData<ContentCell>.Builder builder;
            // A square range, including a single cell, is read as row series. Only a strictly
            // taller range is read as column series.
            if (rows > columns)
                builder = ReadWithColumnsAsSeries(values, range, instruction);
            else
                builder = ReadWithRowsAsSeries(values, range, instruction);

            var referenceStyle = range.Worksheet.Workbook.Application.ReferenceStyle;
            var strategy = parameters.MappingStrategy;
            // The counts are taken again from the range's Columns and Rows collections and
            // overwrite the earlier counts from the value grid.
            var columnCollection = range.Columns;
            {
                columns = columnCollection.Count;
                var rowCollection = range.Rows;
                {
                    rows = rowCollection.Count;

                    // The spans add one to the range's indices, so ColumnIndex 2 with 3 columns
                    // gives columns 3 to 5.
                    var columnStart = range.ColumnIndex + 1;
                    var columnEnd = range.ColumnIndex + columns;
                    var rowStart = range.RowIndex + 1;
                    var rowEnd = range.RowIndex + rows;

                    var columnVisibility = _excelReader.GetColumnVisibility(range);
                    var rowVisibility = _excelReader.GetRowVisibility(range);

                    // The worksheet's reference style and the visibility of each column and row
                    // are passed on, so the mapping strategy can label and filter the definitions.
                    var columnsDefinition = strategy.CreateColumnDefinitions(new ConstrainedColumnSpan(columnStart, columnEnd), columnVisibility, (XlReferenceStyle)referenceStyle);
                    var rowsDefinition = strategy.CreateRowDefinitions(new ConstrainedRowSpan(rowStart, rowEnd), rowVisibility, (XlReferenceStyle)referenceStyle);

                    return builder.ToImmutable(columnsDefinition, rowsDefinition);
                }
            }
        }
    }
}
