/*
 * Reads a two-column, five-row range through HeuristicNumberFormatExcelDataReader and checks the
 * resulting data. The range, its worksheet, its cells and its entire rows and columns are all
 * fakes built with FakeHost. Each fake answers only the members named in its tuples. The test
 * checks the cell text, the percent format applied to column B, the column visibility and the row
 * names. The current culture is made invariant for the duration of the test and restored in
 * finally.
 */
using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Data.Excel.Readers;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Parsing;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;
using ReferenceStyle = Dratanor.Excel.ReferenceStyle;
using Dratanor.Excel.Augmentation;
using Dratanor.Tests.PowerPoint;
using Grunt.Sources.Excel;
using Xunit;

namespace Dratanor.Tests.Sources;

public class ExcelDataReadTests
{
    [Fact]
    public void A_tall_range_is_read_with_each_columns_repeated_format_and_its_hidden_column_marked()
    {
        var previous = CultureInfo.CurrentCulture;
        // With the invariant culture, numbers print with a '.' decimal point and no
        // locale-dependent symbols, so the expected strings stay fixed.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            // A1:B5 of a sheet: a header row, then years in A and shares in B; column B is hidden.
            var values = CellValueCollection.CreateEmpty(2, 5);
            // SetValue takes the column first and then the row, as the loop shows: index 0 is
            // column A and index 1 is column B.
            values.SetValue(0, 0, "Year");
            values.SetValue(1, 0, "Share");
            for (int r = 1; r < 5; r++)
            {
                // Rows 1 to 4 hold the years 2020 to 2023 in column A and the values 0.1 to 0.4 in
                // column B.
                values.SetValue(0, r, 2019.0 + r);
                values.SetValue(1, r, r / 10.0);
            }

            var application = FakeHost.Create<IApplication>(("ReferenceStyle", ReferenceStyle.xlA1));
            // The A1 reference style on the application goes with the letter column names asserted
            // below.
            var worksheet = FakeHost.Create<IWorksheet>(
                ("Workbook", FakeHost.Create<IWorkbook>(("Application", application))),
                ("GetCell", new Func<int, int, ICell>((c, r) =>
                    FakeHost.Create<ICell>(("NumberFormat", c == 1 && r > 0 ? "0%" : "General")))),
                ("GetRange", new Func<RangeDefinition, IRange>(_ => FakeHost.Create<IRange>())));
            // The enumerator delegates call this each time, so every enumeration receives a fresh
            // list of fakes whose Hidden values follow the arguments in order.
            IEnumerable<T> Entire<T>(params bool[] hidden) where T : class =>
                hidden.Select(h => FakeHost.Create<T>(("Hidden", h))).ToList();
            var range = FakeHost.Create<IRange>(
                ("Values", values), ("Worksheet", worksheet),
                ("Columns", FakeHost.Create<IColumnCollection>(("Count", 2))),
                ("Rows", FakeHost.Create<IRowCollection>(("Count", 5))),
                ("EntireColumns", FakeHost.Create<IEntireColumnCollection>(("GetEnumerator",
                    new Func<IEnumerator<IEntireColumn>>(() => Entire<IEntireColumn>(false, true).GetEnumerator())))),
                ("EntireRows", FakeHost.Create<IEntireRowCollection>(("GetEnumerator",
                    new Func<IEnumerator<IEntireRow>>(() => Entire<IEntireRow>(false, false, false, false, false).GetEnumerator())))));

            var reader = new HeuristicNumberFormatExcelDataReader(new ExcelPropertyReader(),
                new ExcelDataParser(new ExcelNumberFormatParser()), new ExcelReader());
            var parameters = new ExcelReadParameters(new RelativeDataKeyMappingStrategy(), ReadingInstruction.Default,
                new DefaultExcelReadingStrategy(), PruningStrategy.None, ImmutableArray<ExcelScenarioValue>.Empty, 100, 100, 10000);

            var data = reader.Read(range, parameters);

            // Traced through the data: row 1 of B holds 1/10.0, printed as "10%", and row 4 holds
            // 4/10.0, printed as "40%". The header stays as text.
            Assert.Equal(["Share", "10%", "40%"],
                new[] { data[1, 0], data[1, 1], data[1, 4] }.Select(cell => cell.Content.ToPlainText()));
            Assert.Equal("2021", data[0, 2].Content.ToPlainText());
            // Entire(false, true) makes A visible and B hidden, so IsVisible comes out as true for
            // A and false for B.
            Assert.Equal([("A", true), ("B", false)], data.Columns.Select(c => (c.Name, c.IsVisible)));
            // Row names are one-based, so the fifth row, at index 4, is named "5".
            Assert.Equal("5", data.Rows[4].Name);
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }
}
