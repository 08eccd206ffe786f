/*
 * Reads a SpreadsheetML workbook, the XML form a spreadsheet takes when pasted, through one reader
 * chain and checks the data that comes out. That chain is a table reader, a data parser and a
 * number format parser. The tests cover cell text under its number and date formats, and subscript
 * text kept whole. They check that column and row keys depend only on the range's size. They also
 * check that a range larger than the pasted table is refused, and that XML lacking the spreadsheet
 * processing instruction is refused.
 */
using System.Globalization;
using System.Xml.Linq;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.SpreadsheetML;
using Dratanor.Data.Reading.Excel;
using Xunit;
using Range = Dratanor.Data.Primitives.Excel.Range;

namespace Dratanor.Tests.Data;

/// <summary>
/// A workbook pasted from Excel (SpreadsheetML) read into data, with its number and date formats.
/// </summary>
public sealed class SpreadsheetMLReaderTests
{
    /// <summary>
    /// One header row and one data row; ExpandedColumnCount 3 and ExpandedRowCount 2 bound the
    /// pasted cells, and styles s1 and s2 attach a number format and a date format to the two data
    /// cells that use them.
    /// </summary>
    private const string c_workbook = """
        <?xml version="1.0"?>
        <?mso-application progid="Excel.Sheet"?>
        <Workbook xmlns="urn:schemas-microsoft-com:office:spreadsheet"
                  xmlns:ss="urn:schemas-microsoft-com:office:spreadsheet">
          <Styles>
            <Style ss:ID="Default" ss:Name="Normal"/>
            <Style ss:ID="s1"><NumberFormat ss:Format="#,##0.0"/></Style>
            <Style ss:ID="s2"><NumberFormat ss:Format="d mmm yyyy h:mm"/></Style>
          </Styles>
          <Worksheet ss:Name="Sales">
            <Table ss:ExpandedColumnCount="3" ss:ExpandedRowCount="2">
              <Row>
                <Cell><Data ss:Type="String">Region</Data></Cell>
                <Cell><Data ss:Type="String">Total</Data></Cell>
                <Cell><Data ss:Type="String">Updated</Data></Cell>
              </Row>
              <Row>
                <Cell><Data ss:Type="String">North</Data></Cell>
                <Cell ss:StyleID="s1"><Data ss:Type="Number">12345.67</Data></Cell>
                <Cell ss:StyleID="s2"><Data ss:Type="DateTime">2024-03-05T14:07:00.000</Data></Cell>
              </Row>
            </Table>
          </Worksheet>
        </Workbook>
        """;

    // The readers joined as the program registers them.
    private static readonly SpreadsheetMLReader s_reader =
        new(new SpreadsheetMLTableReader(new ExcelDataParser(new ExcelNumberFormatParser())));

    /// <summary>
    /// Builds a range on sheet "Sales" that starts at column 1, row 1; Range(3, 2) therefore covers
    /// exactly the pasted table, and Range(4, 2) goes one column past it.
    /// </summary>
    private static SpecificExcelRange Range(int columns, int rows)
        => new("Sales", new Range(new ConstrainedColumnSpan(1, columns), new ConstrainedRowSpan(1, rows)));

    /// <summary>
    /// Formatting numbers and dates depends on the current culture, so this helper sets it only for
    /// the call and restores the previous one in the finally block, even when the action throws.
    /// </summary>
    private static T InCulture<T>(string name, Func<T> action)
    {
        var previous = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(name);
        try
        {
            return action();
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void A_pasted_workbook_is_read_into_data_with_its_number_and_date_formats()
    {
        // The read and the ToPlainText calls both run inside the culture, so the formatted texts
        // use en-US group and decimal separators.
        var (data, texts) = InCulture("en-US", () =>
        {
            var result = s_reader.Read(XDocument.Parse(c_workbook), Range(3, 2), ReadingInstruction.Default, false);
            var read = result.DataImportResult.Data;
            // The indexer takes the column first and the row second, so read[c, 1] walks the three
            // cells of the data row, the second row of the range.
            return (read, Enumerable.Range(0, 3).Select(c => read[c, 1].Content.ToPlainText()).ToArray());
        });

        // Columns are named by letters and rows by numbers, counted from the range's start.
        Assert.Equal(["A", "B", "C"], data.Columns.Select(c => c.Name));
        Assert.Equal(["1", "2"], data.Rows.Select(r => r.Name));
        // 12345.67 under "#,##0.0" gets a thousands group and one decimal, rounding to 12,345.7;
        // the date time under "d mmm yyyy h:mm" comes out as 5 Mar 2024 14:07.
        Assert.Equal(["North", "12,345.7", "5 Mar 2024 14:07"], texts);
    }

    [Fact]
    public void A_cell_with_a_subscript_keeps_the_text_after_it()
    {
        // Swaps the plain "North" data for rich text. The xmlns on ss:Data moves Font and Sub into
        // the HTML namespace, and the "2" sits inside a Sub element between the runs "H" and "O".
        var workbook = c_workbook.Replace("<Data ss:Type=\"String\">North</Data>",
            "<ss:Data ss:Type=\"String\" xmlns=\"http://www.w3.org/TR/REC-html40\"><Font>H</Font><Sub><Font>2</Font></Sub><Font>O</Font></ss:Data>");
        // SuperSub asks the reader to read subscript and superscript runs; the test checks that
        // the run after the subscript, "O", still reaches the text.
        var instruction = ReadingInstruction.Default with { TextStyleReadFlag = TextStyleReadFlag.SuperSub };

        var data = s_reader.Read(XDocument.Parse(workbook), Range(3, 2), instruction, false).DataImportResult.Data;

        Assert.Equal("H2O", data[0, 1].Content.ToPlainText());
    }

    [Fact]
    public void The_keys_of_the_data_count_from_the_range_so_a_range_read_again_keeps_them()
    {
        var first = s_reader.Read(XDocument.Parse(c_workbook), Range(3, 2), ReadingInstruction.Default, false).DataImportResult.Data;
        // Same 3 by 2 size as Range(3, 2), but placed at columns 4 to 6 and rows 7 to 8.
        var moved = new SpecificExcelRange("Sales", new Range(new ConstrainedColumnSpan(4, 6), new ConstrainedRowSpan(7, 8)));
        var second = s_reader.Read(XDocument.Parse(c_workbook), moved, ReadingInstruction.Default, false).DataImportResult.Data;

        // Equal keys across both reads show that keys count from the range's start, not from the
        // range's place on the sheet.
        Assert.Equal(first.Columns.Select(c => c.Key), second.Columns.Select(c => c.Key));
        Assert.Equal(3, first.Columns.Select(c => c.Key).Distinct().Count());
        // A column key and a row key differ even when both are the first of their kind.
        Assert.NotEqual(first.Columns[0].Key, first.Rows[0].Key);
    }

    [Fact]
    public void A_range_larger_than_the_pasted_cells_is_refused_as_hidden_dimensions()
    {
        // Four columns exceed the ExpandedColumnCount of 3, so the reader refuses the range rather
        // than read cells the paste does not hold.
        Assert.Throws<HiddenDimensionsException>(
            () => s_reader.Read(XDocument.Parse(c_workbook), Range(4, 2), ReadingInstruction.Default, false));
    }

    [Fact]
    public void A_document_that_is_no_spreadsheet_is_refused()
    {
        // Only the mso-application processing instruction is removed; the rest of the workbook
        // stays valid XML.
        var document = XDocument.Parse(c_workbook.Replace("<?mso-application progid=\"Excel.Sheet\"?>", ""));

        Assert.Throws<InvalidProcessingInstructionException>(
            () => s_reader.Read(document, Range(3, 2), ReadingInstruction.Default, false));
    }
}
