/*
 * Exercises the tabular data layer: inserting several columns into a dense storage at once,
 * clearing an array spill after a row was inserted above it, and inlining a linked cell's content
 * into a formula that refers to it. Each test builds a small table through EmbeddedData or
 * DenseDataStorage, runs one operation and compares plain texts or formula text. Two tests switch
 * CultureInfo.CurrentCulture and restore it in a finally block, so their expected formulas must
 * come out the same whatever culture is current.
 */
using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.CalcEngine;
using Grunt.CalculationEngine.Evaluator;
using Grunt.CalculationEngine.Primitives;
using Xunit;

namespace Dratanor.Tests.Data;

public sealed class DenseDataStorageTests
{
    /// <summary>
    /// A fresh unique key per call keeps two columns with equal names distinct, and the insertion
    /// test refers to columns only by key.
    /// </summary>
    private static DataDimensionDefinition Column(string name) => new(DataDimensionKey.CreateUnique(), name, true);

    // The formula cell sits at A1 of a one-row table; the linked data holds the given content at A1.
    private static string? FormulaAfterEmbeddingLinkedCell(Text linkedContent, string formula)
    {
        // CreateEmpty takes columns first and rows second, as the spill test's loop shows, so this
        // is the one-cell linked table whose A1 the tests' !R1C1 reference reads.
        var linked = EmbeddedData.CreateEmpty(1, 1);
        linked = linked.SetCell(new CellDataKey(linked.Columns[0].Key, linked.Rows[0].Key), new ContentCell(linkedContent));
        // Two columns and one row: the formula sits at A1, and RC[1] in it points at the empty
        // second column, which must stay a reference after rewriting.
        var data = EmbeddedData.CreateEmpty(2, 1);
        data = data.SetCell(new CellDataKey(data.Columns[0].Key, data.Rows[0].Key), new ContentCell(Text.Empty, InteriorStyle.Empty, formula));

        // The rewritten table is read back at row 0, column 0, where the formula cell was placed;
        // only its formula text is compared.
        return FormulaRewriter.RewriteSheetReferenceWithConstant(new TabularIDataWrapper(data), "", new TabularIDataWrapper(linked)).GetCell(0, 0).Formula;
    }

    [Fact]
    public void Columns_inserted_at_once_each_land_before_their_own_point()
    {
        ImmutableArray<DataDimensionDefinition> columns = [Column("A"), Column("B"), Column("C")];
        var storage = new DenseDataStorage(columns, [], ImmutableDictionary<CellDataKey, ContentCell>.Empty);

        // Keys and new definitions pair up by position, so X goes before B and Y before C, giving
        // A X B Y C; the second insertion point must not be thrown off by the first.
        var inserted = storage.WithInsertedColumns([columns[1].Key, columns[2].Key], false, [Column("X"), Column("Y")]);

        Assert.Equal(["A", "X", "B", "Y", "C"], inserted.Columns.Select(c => c.Name));
    }

    [Fact]
    public void A_spill_cleaned_up_after_a_row_was_inserted_above_it_empties_only_the_cells_it_spilled_into()
    {
        // Column A holds an array result at A1 that spilled into A2 and A3; column B holds its own texts.
        var data = EmbeddedData.CreateEmpty(2, 4);
        string[][] texts = [["1", "b1"], ["2", "b2"], ["3", "b3"], ["after", "b4"]];
        for (var row = 0; row < 4; row++)
            for (var column = 0; column < 2; column++)
                data = data.SetCell(new CellDataKey(data.Columns[column].Key, data.Rows[row].Key), new ContentCell(Text.FromString(texts[row][column])));
        // One new row goes in before the first row, so every old row moves down one and the table
        // grows to five rows.
        var inserted = data.WithInsertedRows([data.Rows[0].Key], false, [DataDimensionKey.CreateUnique()]);

        // CleanupSpills gets the table after the insert, the table before it and the spill area (3
        // rows by 1 column at CellReference(1, 1)); the expected result shows the area is mapped
        // from the old layout into the new one.
        var cleaned = FormulaRewriter.CleanupSpills(new TabularIDataWrapper(inserted), new TabularIDataWrapper(data),
            [new SpreadsheetEvaluationContext.SpillArea(new CellReference(1, 1), 3, 1)]);

        // The inserted row is empty, the anchor's 1 stays at new row 1, the cells it spilled into
        // (new rows 2 and 3) are emptied, and column B and the row after the spill keep their
        // texts.
        Assert.Equal([["", ""], ["1", "b1"], ["", "b2"], ["", "b3"], ["after", "b4"]],
            Enumerable.Range(0, 5).Select(row => Enumerable.Range(0, 2).Select(column => cleaned.GetCell(row, column).Content.ToPlainText()).ToArray()).ToArray());
    }

    [Fact]
    public void A_fraction_from_the_linked_data_is_inlined_with_a_decimal_point_under_a_culture_that_writes_a_comma()
    {
        var previous = CultureInfo.CurrentCulture;
        // de-DE writes a comma as its decimal separator; the expected formula still holds 1.5, so
        // the inlined number is written with a point whatever the current culture is.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
        try
        {
            Assert.Equal("=1.5*RC[1]", FormulaAfterEmbeddingLinkedCell(Text.FromInline(new NumberRun(new Number(1.5))), "=!R1C1*RC[1]"));
        }
        finally
        {
            // Restored in finally so a failed assertion does not leave this thread's culture
            // changed for later tests.
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void A_text_with_double_quotes_from_the_linked_data_is_inlined_with_each_quote_doubled()
    {
        // A text is inlined as a string literal: say "hi" becomes "say ""hi""" with each inner
        // quote doubled, then joined to RC[1] by &.
        Assert.Equal("=\"say \"\"hi\"\"\"&RC[1]", FormulaAfterEmbeddingLinkedCell(Text.FromString("say \"hi\""), "=!R1C1&RC[1]"));
    }

    [Fact]
    public void A_date_from_the_linked_data_is_inlined_with_its_gregorian_year_under_a_culture_with_another_calendar()
    {
        var previous = CultureInfo.CurrentCulture;
        // th-TH uses the Thai Buddhist calendar by default, so a date formatted with the current
        // culture would show a different year number than 2024.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("th-TH");
        try
        {
            // The expected formula wraps the date as DATEVALUE of a yyyy-MM-dd string, keeping the
            // Gregorian year 2024.
            var date = new DateTimeRun(new DateTimeInvariant(new DateTime(2024, 1, 15), DateTimeInvariantFormat.ISO8601), TextStyle.Empty);

            Assert.Equal("=DATEVALUE(\"2024-01-15\")+RC[1]", FormulaAfterEmbeddingLinkedCell(Text.FromInline(date), "=!R1C1+RC[1]"));
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }
}
