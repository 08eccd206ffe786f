/*
 * Reads an Excel range into an immutable grid of content cells, together with column and row
 * definitions. Read loads all cell values once and picks one of four cell creators from the
 * reading instruction. It then fills a builder column by column and asks the mapping strategy for
 * dimension definitions, built from the range's span, its visibility and the application's
 * reference style. The creators differ in how much they read for each cell: values only; values
 * with number formats; those plus super/subscript baseline alignments; or full text and interior
 * styles read through the style reader. All creators share the same value collection and parser.
 */
using System.Collections.Immutable;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;
using Dratanor.Excel.Augmentation;
using Grunt.Sources.Excel;
using ReferenceStyle = Dratanor.Excel.ReferenceStyle;

namespace Dratanor.Data.Excel.Readers
{
    public sealed class DefaultExcelDataReader : IExcelDataReader
    {
        private readonly IExcelDataParser _excelDataParser;
        private readonly IExcelPropertyReader _excelPropertyReader;
        private readonly IExcelRangeStyleReader _excelRangeDataReader;
        private readonly IExcelReader _excelReader;

        public DefaultExcelDataReader(
            IExcelReader excelReader,
            IExcelPropertyReader excelPropertyReader,
            IExcelRangeStyleReader rangeDataReader,
            IExcelDataParser excelDataParser)
        {
            _excelReader = excelReader;
            _excelPropertyReader = excelPropertyReader;
            _excelRangeDataReader = rangeDataReader;
            _excelDataParser = excelDataParser;
        }

        /// <summary>
        /// Allocates a builder sized to the value collection and asks the creator for every cell,
        /// with columns in the outer loop and rows in the inner one; c and r are zero-based offsets
        /// within the range. With zero columns or rows, the builder comes back with no cells set.
        /// </summary>
        private RawData<ContentCell>.Builder Build(CellValueCollection values,
            IContentCellCreator contentCellCreator)
        {
            RawData<ContentCell>.Builder rawDataBuilder = new RawData<ContentCell>.Builder(values.ColumnCount,
                values.RowCount);
            for (int c = 0; c < values.ColumnCount; c++)
            for (int r = 0; r < values.RowCount; r++)
                rawDataBuilder[c, r] = contentCellCreator.Create(c, r);

            return rawDataBuilder;
        }

        private IContentCellCreator CreateContentCellCreator(IRange range, CellValueCollection values,
            ReadingInstruction readingInstruction)
        {
            // The checks run in order and the first matching flag wins, so a values-only
            // instruction ignores any other flags it also carries.
            if (readingInstruction.IsValuesOnly)
                return new ValuesOnlyContentCellCreator(values, _excelDataParser);

            if (readingInstruction.IsValuesAndNumberFormatsOnly)
                return new ValuesAndNumberFormatsContentCellCreator(range, values, _excelDataParser);

            // Baseline alignments are read only when the instruction asks for super- or subscript;
            // otherwise the result stays null and is passed on as null.
            IBaselineAlignmentResult baselineAlignmentResult = null;
            if (readingInstruction.IsSuperOrSubscript)
                baselineAlignmentResult = _excelPropertyReader.ReadBaselineAlignmentIndices(range);

            if (readingInstruction.IsValuesNumberFormatsAndSuperSub)
            {
                // An instruction can ask for values, formats and super/sub without the
                // IsSuperOrSubscript flag. Then no alignments were read, so this falls back to the
                // values-and-formats creator, and the super/sub creator never receives null.
                if (baselineAlignmentResult == null)
                    return new ValuesAndNumberFormatsContentCellCreator(range, values, _excelDataParser);

                return new ValuesNumberFormatsAndSuperSubContentCellCreator(range, values, baselineAlignmentResult,
                    _excelDataParser);
            }

            // Every other instruction gets the full-style creator, which may receive a null
            // alignment result and handles that per cell.
            return new WithReadingInstructionContentCellCreator(range, values, readingInstruction,
                baselineAlignmentResult, _excelRangeDataReader, _excelDataParser);
        }

        #region IExcelDataReader Members

        public RawData<ContentCell> Read(IRange range, IExcelReadParameters parameters)
        {
            ReadingInstruction readingInstruction = parameters.ReadingInstruction;
            // Values are read once for the whole range, and the chosen creator indexes into this
            // same collection.
            CellValueCollection rangeValueCollection = _excelReader.ReadValues(range);

            IContentCellCreator contentCellCreator =
                CreateContentCellCreator(range, rangeValueCollection, readingInstruction);

            RawData<ContentCell>.Builder rawDataBuilder = Build(rangeValueCollection, contentCellCreator);

            // The application's reference style is cast to XlReferenceStyle for the mapping
            // strategy's definition calls.
            ReferenceStyle referenceStyle = range.Worksheet.Workbook.Application.ReferenceStyle;

            Dratanor.Data.Readers.Excel.IDataKeyMappingStrategy mapping = parameters.MappingStrategy;

            IColumnCollection columns = range.Columns;
            {
                int columnCount = columns.Count;

                IRowCollection rows = range.Rows;
                {
                    int rowCount = rows.Count;

                    // The spans start one past the range's index and cover count positions. With
                    // ColumnIndex 2 and 3 columns, colStart is 3 and colEnd is 5; rows follow the
                    // same rule.
                    int colStart = range.ColumnIndex + 1;
                    int colEnd = range.ColumnIndex + columnCount;
                    int rowStart = range.RowIndex + 1;
                    int rowEnd = range.RowIndex + rowCount;

                    // Visibility flags come from the reader and go to the mapping strategy
                    // alongside the matching span.
                    ImmutableArray<bool> columnVisibility = _excelReader.GetColumnVisibility(range);
                    ImmutableArray<bool> rowVisibility = _excelReader.GetRowVisibility(range);

                    ImmutableArray<DataDimensionDefinition> columnDefinitions =
                        mapping.CreateColumnDefinitions(
                            new ConstrainedColumnSpan(colStart, colEnd),
                            columnVisibility,
                            (XlReferenceStyle)referenceStyle);

                    ImmutableArray<DataDimensionDefinition> rowDefinitions = mapping.CreateRowDefinitions(
                        new ConstrainedRowSpan(rowStart, rowEnd),
                        rowVisibility,
                        (XlReferenceStyle)referenceStyle);

                    // Cells are built before the definitions.
                    return rawDataBuilder.ToImmutable(columnDefinitions, rowDefinitions);
                }
            }
        }

        #endregion

        /// <summary>
        /// Produces the content cell for zero-based column c and row r within the range being read.
        /// </summary>
        private interface IContentCellCreator
        {
            ContentCell Create(int c, int r);
        }

        /// <summary>
        /// Parses each raw value with no number format, an empty text style and no baseline
        /// alignments; the interior style is always empty.
        /// </summary>
        private sealed class ValuesOnlyContentCellCreator : IContentCellCreator
        {
            private readonly IExcelDataParser _excelDataParser;
            private readonly CellValueCollection _values;

            public ValuesOnlyContentCellCreator(CellValueCollection values, IExcelDataParser excelDataParser)
            {
                _values = values;
                _excelDataParser = excelDataParser;
            }

            #region IContentCellCreator Members

            public ContentCell Create(int c, int r)
            {
                object value = _values.GetValue(c, r);
                return new ContentCell(_excelDataParser.ParseObject(value, null, TextStyle.Empty, null),
                    InteriorStyle.Empty);
            }

            #endregion
        }

        /// <summary>
        /// Also fetches each cell from the range so its number format can be passed to the parser;
        /// text and interior styles stay empty.
        /// </summary>
        private sealed class ValuesAndNumberFormatsContentCellCreator : IContentCellCreator
        {
            private readonly IExcelDataParser _excelDataParser;
            private readonly IRange _range;
            private readonly CellValueCollection _values;

            public ValuesAndNumberFormatsContentCellCreator(IRange range, CellValueCollection values,
                IExcelDataParser excelDataParser)
            {
                _range = range;
                _values = values;
                _excelDataParser = excelDataParser;
            }

            #region IContentCellCreator Members

            public ContentCell Create(int c, int r)
            {
                object value = _values.GetValue(c, r);
                ICell cell = _range.GetCell(c, r);
                {
                    string numberFormat = cell.NumberFormat;
                    return new ContentCell(
                        _excelDataParser.ParseObject(value, numberFormat, TextStyle.Empty, null),
                        InteriorStyle.Empty);
                }
            }

            #endregion
        }

        /// <summary>
        /// Adds the baseline alignments for each cell to the parse. It expects a non-null alignment
        /// result, which CreateContentCellCreator ensures before choosing it.
        /// </summary>
        private sealed class ValuesNumberFormatsAndSuperSubContentCellCreator : IContentCellCreator
        {
            private readonly IBaselineAlignmentResult _baselineAlignmentResult;
            private readonly IExcelDataParser _excelDataParser;
            private readonly IRange _range;
            private readonly CellValueCollection _values;

            public ValuesNumberFormatsAndSuperSubContentCellCreator(IRange range,
                CellValueCollection values,
                IBaselineAlignmentResult baselineAlignmentResult,
                IExcelDataParser excelDataParser)
            {
                _range = range;
                _values = values;
                _baselineAlignmentResult = baselineAlignmentResult;
                _excelDataParser = excelDataParser;
            }

            #region IContentCellCreator Members

            public ContentCell Create(int c, int r)
            {
                object value = _values.GetValue(c, r);
                ICell cell = _range.GetCell(c, r);
                {
                    string numberFormat = cell.NumberFormat;
                    IBaselineAlignmentCharacterMap baselineAlignments =
                        _baselineAlignmentResult.GetBaselineAlignmentsForCell(c, r);

                    return new ContentCell(
                        _excelDataParser.ParseObject(value, numberFormat, TextStyle.Empty, baselineAlignments),
                        InteriorStyle.Empty);
                }
            }

            #endregion
        }

        /// <summary>
        /// Builds full cells: a per-cell text style, a number format when requested, optional
        /// baseline alignments and a per-cell interior style.
        /// </summary>
        private sealed class WithReadingInstructionContentCellCreator : IContentCellCreator
        {
            private readonly IBaselineAlignmentResult _baselineAlignmentResult;
            private readonly IExcelDataParser _excelDataParser;
            private readonly IExcelRangeStyleReader _excelRangeDataReader;
            private readonly InteriorStyle _interiorStyle;
            private readonly IRange _range;
            private readonly ReadingInstruction _readingInstruction;
            private readonly TextStyle _textStyle;
            private readonly CellValueCollection _values;

            public WithReadingInstructionContentCellCreator(IRange range,
                CellValueCollection values,
                ReadingInstruction readingInstruction,
                IBaselineAlignmentResult baselineAlignmentResult,
                IExcelRangeStyleReader excelRangeDataReader,
                IExcelDataParser excelDataParser)
            {
                _range = range;
                _values = values;
                _readingInstruction = readingInstruction;
                _baselineAlignmentResult = baselineAlignmentResult;
                _excelRangeDataReader = excelRangeDataReader;
                _excelDataParser = excelDataParser;

                // Range-level styles are read once here and passed as parents for each cell read.
                // Any property already set at range level is taken from them without querying the
                // individual cell.
                _textStyle = _excelRangeDataReader.ReadTextStyle(range, readingInstruction.TextStyleReadFlag);
                _interiorStyle = _excelRangeDataReader.ReadInteriorStyle(range, readingInstruction.InteriorStyleReadFlag);
            }

            private Text CreateText(int c, int r, object value, ICell cell)
            {
                // The range-level text style is the parent, so the cell is queried only for
                // properties the range left unset.
                TextStyle textStyle = _excelRangeDataReader.ReadTextStyle(
                    cell,
                    _readingInstruction.TextStyleReadFlag,
                    _textStyle);

                // The cell's number format is read only when NumberFormatReading is anything other
                // than None; otherwise the parser gets null.
                string numberFormat =
                    !_readingInstruction.NumberFormatReading.Equals(NumberFormatReading.None)
                        ? cell.NumberFormat
                        : null;

                // Null-conditional because the alignment result is null when super- or subscript
                // reading was not requested.
                IBaselineAlignmentCharacterMap baselineAlignmentResult =
                    _baselineAlignmentResult?.GetBaselineAlignmentsForCell(c, r);

                return _excelDataParser.ParseObject(
                    value,
                    numberFormat,
                    textStyle,
                    baselineAlignmentResult);
            }

            #region IContentCellCreator Members

            public ContentCell Create(int c, int r)
            {
                object value = _values.GetValue(c, r);
                ICell cell = _range.GetCell(c, r);
                {
                    // The text is created before the interior style; both read the same cell.
                    Text text = CreateText(c, r, value, cell);

                    // Reads the interior style with the range-level style as parent, in the same
                    // way as the text style.
                    InteriorStyle interiorStyle = _excelRangeDataReader.ReadInteriorStyle(
                        cell,
                        _readingInstruction.InteriorStyleReadFlag,
                        _interiorStyle);

                    return new ContentCell(text, interiorStyle);
                }
            }

            #endregion
        }
    }
}
