/*
 * Reads an Excel SpreadsheetML XML document into cell data. Both public Read overloads first check
 * the document's processing instruction for the mso-application Excel.Sheet header. They then
 * parse the workbook with SpreadsheetMLParser, and ReadRawData passes the single worksheet's table
 * and the workbook styles to the injected table reader to fill a builder. The range overload turns
 * that builder into a DataImportResult with A1 row and column definitions and optional structure
 * properties. The other overload copies each cell's data into a two-dimensional array, using a
 * fixed reading instruction.
 */
using System.Xml.Linq;
using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;
using Dratanor.Foundation;
using Dratanor.SpreadsheetML;
using Workbook = Dratanor.SpreadsheetML.Workbook;

namespace Dratanor.Data.Readers.SpreadsheetML;

public sealed class SpreadsheetMLReader : ISpreadsheetMLReader
{
    /// <summary>
    /// Converts a worksheet table plus the workbook styles into a raw data builder; every read goes
    /// through it.
    /// </summary>
    private readonly ISpreadsheetMLTableReader _tableReader;

    public SpreadsheetMLReader(ISpreadsheetMLTableReader tableReader)
    {
        _tableReader = tableReader;
    }

    /// <summary>
    /// Wraps an already filled builder in a result keyed to the requested range.
    /// </summary>
    private static SpreadsheetMLReadResult Read(RawData<ContentCell>.Builder builder, Workbook workbook,
        SpecificExcelRange excelRange, ITable table, bool readStructureProperties)
    {
        var rangeColumns = excelRange.Range.Columns;
        var rangeRows = excelRange.Range.Rows;

        // The builder must match the range exactly. For example, a 3-column range with a 2-column
        // builder throws HiddenDimensionsException.
        if (builder.ColumnCount != rangeColumns.Count || builder.RowCount != rangeRows.Count)
        {
            throw new HiddenDimensionsException();
        }

        var dataKeyMappingStrategy = new RelativeDataKeyMappingStrategy();

        // Every column and row is marked allowed, so the definitions cover the whole range with
        // nothing filtered out.
        var allowedColumns = Enumerable.Repeat(true, rangeColumns.Count)
            .Pipe(System.Collections.Immutable.ImmutableArray.CreateRange);

        var allowedRows = Enumerable.Repeat(true, rangeRows.Count)
            .Pipe(System.Collections.Immutable.ImmutableArray.CreateRange);

        // Keys are built relative to the range in A1 style.
        var columnDefinitions =
            dataKeyMappingStrategy.CreateColumnDefinitions(rangeColumns, allowedColumns, XlReferenceStyle.A1);

        var rowDefinitions =
            dataKeyMappingStrategy.CreateRowDefinitions(rangeRows, allowedRows, XlReferenceStyle.A1);

        StructureProperties structureProperties = StructureProperties.Empty;

        // Structure properties stay Empty unless the caller asks for them, and are then read from
        // the worksheet table.
        if (readStructureProperties)
        {
            structureProperties = DimensionSizeHelper.ReadStructurePropertiesFromClipboard(columnDefinitions,
                rangeColumns.Count, rowDefinitions, rangeRows.Count, table);
        }

        var dataImportResult =
            new DataImportResult(builder.ToImmutable(columnDefinitions, rowDefinitions), structureProperties);

        return new SpreadsheetMLReadResult(workbook, dataImportResult);
    }

    /// <summary>
    /// Also returns the table so that the range overload can read structure properties from it.
    /// </summary>
    private (RawData<ContentCell>.Builder builder, ITable table) ReadRawData(XDocument document, Workbook workbook,
        ReadingInstruction readingInstruction)
    {
        var worksheets = workbook.Worksheets;

        if (worksheets.IsEmpty)
        {
            throw new InvalidSpreadsheetMLDataException("No worksheets in the workbook", document);
        }

        // Only a workbook with exactly one worksheet is accepted.
        if (worksheets.Length != 1)
        {
            throw new InvalidSpreadsheetMLDataException("Two many worksheets in the workbook", document);
        }

        var worksheet = worksheets[0];

        var styles = workbook.Styles;
        var table = worksheet.Table;

        return (_tableReader.Read(table, styles, readingInstruction), table);
    }

    public SpreadsheetMLReadResult Read(XDocument document, SpecificExcelRange excelRange,
        ReadingInstruction readingInstruction, bool readStructureProperties)
    {
        // A null result means no usable instruction was found. The checks below then require the
        // exact target and data text.
        var processInstructions = document.Nodes().OfType<XProcessingInstruction>().ExclusiveOrDefault();

        if (processInstructions is null)
        {
            throw new InvalidProcessingInstructionException(
                "No processing instructions were available in the document",
                document);
        }

        if (processInstructions.Target is not "mso-application")
        {
            throw new InvalidProcessingInstructionException(
                "Processing instruction target was not mso-application", document);
        }

        // The comparison is exact text, so any other quoting or casing of progid is rejected.
        if (processInstructions.Data is not "progid=\"Excel.Sheet\"")
        {
            throw new InvalidProcessingInstructionException(
                "Processing instruction data was not progID=Excel.Sheet", document);
        }

        // Parsing runs only after the header has passed all three checks.
        var workbook = SpreadsheetMLParser.ReadSpreadSheetML(document);

        var (builder, table) = ReadRawData(document, workbook, readingInstruction);

        return Read(builder, workbook, excelRange, table, readStructureProperties);
    }

    public CellData[,] Read(XDocument document, bool readFormulas = false)
    {
        var processInstructions = document.Nodes().OfType<XProcessingInstruction>().ExclusiveOrDefault();

        if (processInstructions is null)
        {
            throw new InvalidProcessingInstructionException(
                "No processing instructions were available in the document",
                document);
        }

        if (processInstructions.Target is not "mso-application")
        {
            throw new InvalidProcessingInstructionException(
                "Processing instruction target was not mso-application", document);
        }

        if (processInstructions.Data is not "progid=\"Excel.Sheet\"")
        {
            throw new InvalidProcessingInstructionException(
                "Processing instruction data was not progID=Excel.Sheet", document);
        }

        var workbook = SpreadsheetMLParser.ReadSpreadSheetML(document);

        // Fixed settings: number formats, text styles and interior styles are not read, and only
        // formula reading follows the caller's flag.
        var readingInstruction = new ReadingInstruction(
            true,
            NumberFormatReading.None,
            TextStyleReadFlag.None,
            InteriorStyleReadFlag.None,
            false,
            readFormulas);

        // The table is discarded here because this overload reads no structure properties.
        var (builder, _) = ReadRawData(document, workbook, readingInstruction);

        // The array is indexed [column, row]. For example, 2 columns and 3 rows make cells[1, 2]
        // the last cell.
        var cells = new CellData[builder.ColumnCount, builder.RowCount];

        for (var columnIndex = 0; columnIndex < builder.ColumnCount; columnIndex++)
        {
            for (var rowIndex = 0; rowIndex < builder.RowCount; rowIndex++)
            {
                // Only the Data part of each ContentCell is kept.
                cells[columnIndex, rowIndex] = builder[columnIndex, rowIndex].Data;
            }
        }

        return cells;
    }
}
