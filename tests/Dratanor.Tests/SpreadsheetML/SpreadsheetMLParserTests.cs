/*
 * Parses one fixed XML spreadsheet workbook with SpreadsheetMLParser.ReadSpreadSheetML and checks
 * the object model it returns. That model includes the worksheet name, the rows and cells, the
 * data types, the cell positions set by ss:Index, and the formatted runs inside a cell. Variants
 * of the same XML, built with string Replace, test hidden rows and columns and the refusal of data
 * that has no type.
 */
using System.Xml.Linq;
using Dratanor.SpreadsheetML;
using Xunit;

namespace Dratanor.Tests.SpreadsheetML;

public sealed class SpreadsheetMLParserTests
{
    private const string c_workbook = """
        <?xml version="1.0"?>
        <?mso-application progid="Excel.Sheet"?>
        <Workbook xmlns="urn:schemas-microsoft-com:office:spreadsheet"
                  xmlns:ss="urn:schemas-microsoft-com:office:spreadsheet"
                  xmlns:html="http://www.w3.org/TR/REC-html40">
          <Worksheet ss:Name="Sales">
            <Table>
              <Row>
                <Cell><Data ss:Type="String">Region</Data></Cell>
                <Cell><Data ss:Type="String">Total</Data></Cell>
              </Row>
              <Row>
                <Cell><Data ss:Type="String">North</Data></Cell>
                <Cell ss:Index="3"><Data ss:Type="Number">12.5</Data></Cell>
              </Row>
              <Row>
                <Cell><ss:Data ss:Type="String"><html:B>Bold</html:B><html:Font> plain</html:Font></ss:Data></Cell>
                <Cell><Data ss:Type="Boolean">1</Data></Cell>
              </Row>
            </Table>
          </Worksheet>
        </Workbook>
        """;

    /// <summary>
    /// Joins the values of a cell's inline runs into one string. The cast and the '!' assume a Cell
    /// with data, which every cell in the workbook has.
    /// </summary>
    private static string Text(ICell cell) => string.Concat(((Cell)cell).Data!.Inlines.OfType<Inline>().Select(i => i.Value));

    [Fact]
    public void A_workbook_is_read_into_worksheets_rows_and_typed_cells()
    {
        var workbook = SpreadsheetMLParser.ReadSpreadSheetML(XDocument.Parse(c_workbook));

        var worksheet = Assert.Single(workbook.Worksheets);
        Assert.Equal("Sales", worksheet.Name);
        var rows = worksheet.Table.Rows;
        Assert.Equal(3, rows.Length);
        Assert.Equal(["Region", "Total"], rows[0].Cells.Select(Text));
        var total = (Cell)rows[1].Cells[1];
        Assert.Equal(DataType.Number, total.Data!.Type);
        // The number keeps its source text "12.5" as an inline run while its type is read as
        // Number.
        Assert.Equal("12.5", Text(total));
    }

    [Fact]
    public void An_index_attribute_moves_the_cell_and_the_cells_after_it()
    {
        var workbook = SpreadsheetMLParser.ReadSpreadSheetML(XDocument.Parse(c_workbook));
        var rows = workbook.Worksheets[0].Table.Rows;

        // Indexes are one-based. The second cell of row 2 carries ss:Index="3", so it sits at 3
        // instead of 2.
        Assert.Equal([1UL, 3UL], rows[1].Cells.Select(c => ((Cell)c).Index));
        // Row 3 has no index attribute, so its cells fall back to 1 and 2. The jump in row 2 does
        // not carry over to the next row.
        Assert.Equal([1UL, 2UL], rows[2].Cells.Select(c => ((Cell)c).Index));
    }

    [Fact]
    public void Formatted_text_keeps_its_runs_and_styles()
    {
        var workbook = SpreadsheetMLParser.ReadSpreadSheetML(XDocument.Parse(c_workbook));
        var cell = (Cell)workbook.Worksheets[0].Table.Rows[2].Cells[0];

        var inlines = cell.Data!.Inlines.OfType<Inline>().ToArray();
        // The html:B run "Bold" and the html:Font run " plain" join into "Bold plain". Only the
        // first run is bold.
        Assert.Equal("Bold plain", string.Concat(inlines.Select(i => i.Value)));
        Assert.True(inlines[0].Bold);
        Assert.False(inlines[^1].Bold);
    }

    [Fact]
    public void A_hidden_row_and_column_written_as_one_are_read_as_hidden()
    {
        // Replace changes all three Row elements, which is why every row is expected to be hidden.
        // The two Column elements give the hidden flags 1 and 0.
        var xml = c_workbook.Replace("<Table>", "<Table><Column ss:Hidden=\"1\"/><Column ss:Hidden=\"0\"/>")
            .Replace("<Row>", "<Row ss:Hidden=\"1\">");

        var table = SpreadsheetMLParser.ReadSpreadSheetML(XDocument.Parse(xml)).Worksheets[0].Table;

        Assert.Equal([true, false], table.Columns.Select(c => c.Hidden));
        Assert.All(table.Rows, r => Assert.True(r.Hidden));
    }

    [Fact]
    public void A_cell_with_data_of_no_type_is_refused()
    {
        // Only the Boolean cell loses its ss:Type attribute. That single untyped cell is enough
        // for parsing to throw.
        var xml = c_workbook.Replace("<Data ss:Type=\"Boolean\">1</Data>", "<Data>1</Data>");

        Assert.ThrowsAny<Exception>(() => SpreadsheetMLParser.ReadSpreadSheetML(XDocument.Parse(xml)));
    }
}
