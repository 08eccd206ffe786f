/*
 * Drives ExcelDataServiceFactory with a fake clipboard that holds a copied SpreadsheetML range,
 * and with a fetcher that throws if it is called, so every cell must come from the clipboard XML.
 * Factory wires the real address resolver, SpreadsheetML reader chain, range validator and key
 * generator around those two fakes. The tests check three things. Keep yields a linked
 * ExcelDataService whose data can be replaced without losing its key or definition. Embed yields
 * an unlinked EmbeddedDataService. Oversized ranges and a missing workbook are refused.
 */
using System.Xml.Linq;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Clipboard;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.SpreadsheetML;
using Dratanor.Data.Reading.Excel;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Data.Exceptions;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Oak.Core.Exceptions;
using Xunit;
using Range = Dratanor.Data.Primitives.Excel.Range;

namespace Dratanor.Tests.OakCore.Data;

/// <summary>
/// A range copied in Excel becomes a data service linked to its workbook, as the table-from-clipboard
/// command asks the Excel data service factory for it.
/// </summary>
public sealed class ExcelDataConnectionTests
{
    /// <summary>
    /// Two rows by two columns on sheet Sales. The s1 style, with number format 0, applies to the
    /// number cell, whose plain text is expected to read 42.
    /// </summary>
    internal const string CopiedCells = """
        <?xml version="1.0"?>
        <?mso-application progid="Excel.Sheet"?>
        <Workbook xmlns="urn:schemas-microsoft-com:office:spreadsheet"
                  xmlns:ss="urn:schemas-microsoft-com:office:spreadsheet">
          <Styles><Style ss:ID="Default" ss:Name="Normal"/><Style ss:ID="s1"><NumberFormat ss:Format="0"/></Style></Styles>
          <Worksheet ss:Name="Sales">
            <Table ss:ExpandedColumnCount="2" ss:ExpandedRowCount="2">
              <Row>
                <Cell><Data ss:Type="String">Region</Data></Cell>
                <Cell><Data ss:Type="String">Total</Data></Cell>
              </Row>
              <Row>
                <Cell><Data ss:Type="String">North</Data></Cell>
                <Cell ss:StyleID="s1"><Data ss:Type="Number">42</Data></Cell>
              </Row>
            </Table>
          </Worksheet>
        </Workbook>
        """;

    // What Excel leaves on the clipboard after a copy (the Windows clipboard is not here).
    private sealed class CopiedInExcel(Workbook workbook, SpecificExcelRange range, XDocument? cells) : IExcelClipboardReader
    {
        public Task<bool> HasExcelDataAsync() => Task.FromResult(true);
        /// <summary>
        /// The XML is null only in the size test, which expects the range to be refused before any
        /// cells are read.
        /// </summary>
        public Task<ExcelClipboardReadResult> ReadAsync() => Task.FromResult(new ExcelClipboardReadResult(workbook, range, null!, cells!));
        /// <summary>
        /// Resolving only the address gives the same result as a full read.
        /// </summary>
        public Task<ExcelClipboardReadResult> ReadExcelAddressAsync() => ReadAsync();
    }

    // The cells come with the copy, so the workbook itself must not be opened.
    private sealed class NoWorkbookRead : IExcelDataFetcher
    {
        /// <summary>
        /// Throwing here makes any attempt to open the workbook fail the test, which proves the
        /// factory built the data from the clipboard cells.
        /// </summary>
        public Task<ExternalData> FetchAsync(IExcelImportDefinition importDefinition, CancellationToken cancellationToken = default)
            => throw new InvalidOperationException("The workbook was opened.");
        public Task<(ExternalData data, StructureProperties propertiesMap)> FetchWithStructureAsync(IExcelImportDefinition importDefinition, CancellationToken cancellationToken = default)
            => throw new InvalidOperationException("The workbook was opened.");
    }

    /// <summary>
    /// The workbook the fake clipboard reports as the source of the copy. Its path is only
    /// compared; the workbook is never fetched.
    /// </summary>
    private static readonly Workbook s_workbook = new(new AbsoluteFilePath(@"C:\Reports\Sales.xlsx"), true);

    /// <summary>
    /// The range starts at column 1, row 1 on sheet Sales. Cells(2, 2) matches the two-by-two table
    /// in CopiedCells.
    /// </summary>
    private static SpecificExcelRange Cells(int columns, int rows)
        => new("Sales", new Range(new ConstrainedColumnSpan(1, columns), new ConstrainedRowSpan(1, rows)));

    /// <summary>
    /// Passing cells: null leaves the clipboard result without XML; the default supplies
    /// CopiedCells.
    /// </summary>
    private static ExcelDataServiceFactory Factory(Workbook workbook, SpecificExcelRange range, string? cells = CopiedCells)
        => new(new CopiedInExcel(workbook, range, cells is null ? null : XDocument.Parse(cells)),
            new ExcelAddressResolver(),
            new SpreadsheetMLReader(new SpreadsheetMLTableReader(new ExcelDataParser(new ExcelNumberFormatParser()))),
            new DefaultRangeValidator(),
            UniqueKeyGenerator.Create(DataServiceKey.CreateUnique),
            new NoWorkbookRead());

    /// <summary>
    /// Flattens the data row by row, each row in column order, into plain text. The two-by-two
    /// table therefore gives four strings in reading order.
    /// </summary>
    private static string[] Texts(ExternalData data)
        => data.Rows.SelectMany(row => data.Columns.Select(column =>
            data.GetCell(new CellDataKey(column.Key, row.Key)).Content.ToPlainText())).ToArray();

    [Fact]
    public async Task A_copied_range_is_linked_to_its_workbook_and_takes_updated_data()
    {
        // Keep asks for a service that stays linked to its source workbook.
        var service = await Factory(s_workbook, Cells(2, 2))
            .CreateAsync(DataServiceEmbedState.Keep, NumberFormatReading.BestEffort, ReadingInstruction.Default);

        var linked = Assert.IsType<ExcelDataService>(service);
        Assert.Equal(s_workbook, linked.Definition.Address.Workbook);
        Assert.Equal(Cells(2, 2), linked.Definition.Address.Range);
        // The number cell comes back as the text 42 after the number-format parser reads it.
        Assert.Equal(["Region", "Total", "North", "42"], Texts(linked.GetExternalData()));

        // The workbook changed: new data replaces the old and the link stays.
        var updatedData = new ExternalData(linked.GetExternalData().ToDenseDataStorage(), DateTime.UtcNow.AddMinutes(1));
        // WithExternalData returns another service. Key and definition carry over, so the link
        // survives the refresh, and the later timestamp shows that the data itself was replaced.
        var updated = Assert.IsType<ExcelDataService>(linked.WithExternalData(updatedData));
        Assert.Equal(linked.Key, updated.Key);
        Assert.Equal(linked.Definition, updated.Definition);
        Assert.Equal(updatedData.Timestamp, updated.GetExternalData().Timestamp);
    }

    [Fact]
    public async Task An_embedded_copy_keeps_the_cells_without_a_link()
    {
        var service = await Factory(s_workbook, Cells(2, 2))
            .CreateAsync(DataServiceEmbedState.Embed, NumberFormatReading.BestEffort, ReadingInstruction.Default);

        Assert.IsType<EmbeddedDataService>(service);
        // Without IConnectedDataService the service has no workbook link to refresh from.
        Assert.IsNotAssignableFrom<IConnectedDataService>(service);
    }

    [Fact]
    public async Task Ranges_beyond_the_limits_and_unsaved_workbooks_are_refused_before_reading()
    {
        // 200 x 200 cells pass each axis limit (8192) but not the cell limit (32768).
        var tooLarge = await Assert.ThrowsAsync<DataLimitExceededException>(() => Factory(s_workbook, Cells(200, 200), cells: null)
            .CreateAsync(DataServiceEmbedState.Keep, NumberFormatReading.BestEffort, ReadingInstruction.Default));
        // 200 × 200 = 40000 cells, which is over the 32768 cell limit, so the exception reports
        // Cells as the limit exceeded.
        Assert.Equal(ExceedType.Cells, tooLarge.ExceedType);

        // With no workbook, the copy has no file to link to, and the factory throws
        // UnsavedFileException even though valid cells are on the clipboard.
        await Assert.ThrowsAsync<UnsavedFileException>(() => Factory(null!, Cells(2, 2))
            .CreateAsync(DataServiceEmbedState.Keep, NumberFormatReading.BestEffort, ReadingInstruction.Default));
    }
}
