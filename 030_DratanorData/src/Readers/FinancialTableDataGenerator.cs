/*
 * Builds a fixed 7-column by 19-row grid of ContentCell values that lays out a sample
 * profit-and-loss statement, then returns it as an immutable RawData with generated dimension
 * definitions. Column 0 and row 0 hold bracketed marker strings, and rows 1 and 2 hold header
 * text. The other rows pair a label in column 1 with numeric cells in columns 2 to 6. Amounts use
 * CompositeNumberFormat.DefaultInvariant, while the three KPI rows use
 * CompositeNumberFormat.Percent with fractional values. Between calls, only the local year in row
 * 1 and the newly created dimension keys change, and no state is shared.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Data.Readers;

/// <summary>
/// Generates a comprehensive sample financial table demonstrating various formats and complex structures.
/// Includes multi-level headers, subtotals, totals, and KPIs.
/// </summary>
public static class FinancialTableDataGenerator
{
	/// <summary>
	/// Creates a financial table with data showing sales, COGS, and calculated metrics.
	/// Returns RawData for consistent parsing through the pipeline.
	/// </summary>
	public static RawData<ContentCell> CreateDataTable()
	{
		// The indexer takes the column first and the row second, so b[6, 18] is the last cell. All
		// 7 × 19 = 133 cells are assigned explicitly below, so changing either count means adding
		// or removing matching assignments.
		RawData<ContentCell>.Builder b = RawData<ContentCell>.CreateBuilder(
			columnCount: 7,
			rowCount: 19);

		// Row 0: Structure markers
		b[0, 0] = new(Text.FromString("[map]"));
		// Row 0 gives each column a bracketed tag. Both Δ columns carry the same "[deviation]"
		// tag, so within this row they differ only by position.
		b[1, 0] = new(Text.FromString("[header]"));
		b[2, 0] = new(Text.FromString("[actual]"));
		b[3, 0] = new(Text.FromString("[budget]"));
		b[4, 0] = new(Text.FromString("[deviation]"));
		b[5, 0] = new(Text.FromString("[LY]"));
		b[6, 0] = new(Text.FromString("[deviation]"));

		// Row 1: Dimension headers
		b[0, 1] = new(Text.FromString("[group]"));
		b[1, 1] = ContentCell.Empty;
		// DateTime.Now with the yy format gives the two-digit local year, evaluated separately for
		// each of the five cells. The header text therefore changes from year to year, and output
		// comparisons must not hard-code it.
		b[2, 1] = new(Text.FromString($"YTD {DateTime.Now:yy}"));
		b[3, 1] = new(Text.FromString($"YTD {DateTime.Now:yy}"));
		b[4, 1] = new(Text.FromString($"YTD {DateTime.Now:yy}"));
		b[5, 1] = new(Text.FromString($"YTD {DateTime.Now:yy}"));
		b[6, 1] = new(Text.FromString($"YTD {DateTime.Now:yy}"));

		// Row 2: Column labels
		b[0, 2] = new(Text.FromString("[header]"));
		// Column 1 of this row holds the unit label for the amounts below. The two Δ labels are
		// identical strings.
		b[1, 2] = new(Text.FromString("mEUR"));
		b[2, 2] = new(Text.FromString("Actual"));
		b[3, 2] = new(Text.FromString("Budget"));
		b[4, 2] = new(Text.FromString("Δ"));
		b[5, 2] = new(Text.FromString("Last Year"));
		b[6, 2] = new(Text.FromString("Δ"));

		// Row 3-4: Sales section (Revenue detail)
		b[0, 3] = ContentCell.Empty;
		b[1, 3] = new(Text.FromString("Sales Product A"));
		// Each numeric cell wraps a double and its format in Number, inside a NumberRun, inside
		// inline Text, so the value and its format travel together instead of as preformatted
		// text. Columns 4 and 6 hold Actual minus Budget and Actual minus Last Year: 1.2 − 1.0 =
		// 0.2 and 1.2 − 1.1 = 0.1.
		b[2, 3] = new(Text.FromInline(new NumberRun(new Number(1.2, CompositeNumberFormat.DefaultInvariant))));
		b[3, 3] = new(Text.FromInline(new NumberRun(new Number(1.0, CompositeNumberFormat.DefaultInvariant))));
		b[4, 3] = new(Text.FromInline(new NumberRun(new Number(0.2, CompositeNumberFormat.DefaultInvariant))));
		b[5, 3] = new(Text.FromInline(new NumberRun(new Number(1.1, CompositeNumberFormat.DefaultInvariant))));
		b[6, 3] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));

		b[0, 4] = ContentCell.Empty;
		b[1, 4] = new(Text.FromString("Sales Product B"));
		b[2, 4] = new(Text.FromInline(new NumberRun(new Number(4.5, CompositeNumberFormat.DefaultInvariant))));
		b[3, 4] = new(Text.FromInline(new NumberRun(new Number(4.0, CompositeNumberFormat.DefaultInvariant))));
		b[4, 4] = new(Text.FromInline(new NumberRun(new Number(0.5, CompositeNumberFormat.DefaultInvariant))));
		b[5, 4] = new(Text.FromInline(new NumberRun(new Number(3.9, CompositeNumberFormat.DefaultInvariant))));
		b[6, 4] = new(Text.FromInline(new NumberRun(new Number(0.6, CompositeNumberFormat.DefaultInvariant))));

		// Row 5: Total Sales (summary)
		b[0, 5] = new(Text.FromString("[subtotal]"));
		b[1, 5] = new(Text.FromString("Total Sales"));
		// This row is the column sum of rows 3 and 4: 1.2 + 4.5 = 5.7 actual, 1.0 + 4.0 = 5.0
		// budget, 1.1 + 3.9 = 5.0 last year, giving 5.7 − 5.0 = 0.7 in both Δ columns. Changing a
		// detail row without updating this row makes the sample disagree with itself.
		b[2, 5] = new(Text.FromInline(new NumberRun(new Number(5.7, CompositeNumberFormat.DefaultInvariant))));
		b[3, 5] = new(Text.FromInline(new NumberRun(new Number(5.0, CompositeNumberFormat.DefaultInvariant))));
		b[4, 5] = new(Text.FromInline(new NumberRun(new Number(0.7, CompositeNumberFormat.DefaultInvariant))));
		b[5, 5] = new(Text.FromInline(new NumberRun(new Number(5.0, CompositeNumberFormat.DefaultInvariant))));
		b[6, 5] = new(Text.FromInline(new NumberRun(new Number(0.7, CompositeNumberFormat.DefaultInvariant))));

		// Rows 6-7: COGS section (detailed cost items)
		b[0, 6] = ContentCell.Empty;
		b[1, 6] = new(Text.FromString("COGS Product A"));
		b[2, 6] = new(Text.FromInline(new NumberRun(new Number(0.7, CompositeNumberFormat.DefaultInvariant))));
		b[3, 6] = new(Text.FromInline(new NumberRun(new Number(0.6, CompositeNumberFormat.DefaultInvariant))));
		b[4, 6] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));
		b[5, 6] = new(Text.FromInline(new NumberRun(new Number(0.6, CompositeNumberFormat.DefaultInvariant))));
		b[6, 6] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));

		b[0, 7] = ContentCell.Empty;
		b[1, 7] = new(Text.FromString("COGS Product B"));
		b[2, 7] = new(Text.FromInline(new NumberRun(new Number(3.5, CompositeNumberFormat.DefaultInvariant))));
		b[3, 7] = new(Text.FromInline(new NumberRun(new Number(3.2, CompositeNumberFormat.DefaultInvariant))));
		b[4, 7] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));
		b[5, 7] = new(Text.FromInline(new NumberRun(new Number(3.2, CompositeNumberFormat.DefaultInvariant))));
		b[6, 7] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));

		// Row 8: Total COGS (summary)
		b[0, 8] = new(Text.FromString("[subtotal]"));
		b[1, 8] = new(Text.FromString("Total COGS"));
		// Sum of rows 6 and 7: 0.7 + 3.5 = 4.2 actual and 0.6 + 3.2 = 3.8 for both budget and last
		// year, hence 0.4 in each Δ column.
		b[2, 8] = new(Text.FromInline(new NumberRun(new Number(4.2, CompositeNumberFormat.DefaultInvariant))));
		b[3, 8] = new(Text.FromInline(new NumberRun(new Number(3.8, CompositeNumberFormat.DefaultInvariant))));
		b[4, 8] = new(Text.FromInline(new NumberRun(new Number(0.4, CompositeNumberFormat.DefaultInvariant))));
		b[5, 8] = new(Text.FromInline(new NumberRun(new Number(3.8, CompositeNumberFormat.DefaultInvariant))));
		b[6, 8] = new(Text.FromInline(new NumberRun(new Number(0.4, CompositeNumberFormat.DefaultInvariant))));

		// Row 9: Gross Profit (calculated metric)
		b[0, 9] = new(Text.FromString("[subtotal]"));
		b[1, 9] = new(Text.FromString("Gross profit"));
		// Gross profit is Total Sales minus Total COGS: 5.7 − 4.2 = 1.5 actual and 5.0 − 3.8 = 1.2
		// for budget and last year. It carries the same [subtotal] marker as the plain sums, so
		// the marker does not tell added totals from subtracted ones.
		b[2, 9] = new(Text.FromInline(new NumberRun(new Number(1.5, CompositeNumberFormat.DefaultInvariant))));
		b[3, 9] = new(Text.FromInline(new NumberRun(new Number(1.2, CompositeNumberFormat.DefaultInvariant))));
		b[4, 9] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));
		b[5, 9] = new(Text.FromInline(new NumberRun(new Number(1.2, CompositeNumberFormat.DefaultInvariant))));
		b[6, 9] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));

		// Rows 10-11: Operating expenses detail
		b[0, 10] = ContentCell.Empty;
		b[1, 10] = new(Text.FromString("R&D"));
		b[2, 10] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));
		b[3, 10] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));
		b[4, 10] = new(Text.FromInline(new NumberRun(new Number(0.0, CompositeNumberFormat.DefaultInvariant))));
		b[5, 10] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));
		b[6, 10] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));

		b[0, 11] = ContentCell.Empty;
		b[1, 11] = new(Text.FromString("G&A"));
		b[2, 11] = new(Text.FromInline(new NumberRun(new Number(0.4, CompositeNumberFormat.DefaultInvariant))));
		b[3, 11] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));
		b[4, 11] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));
		b[5, 11] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));
		b[6, 11] = new(Text.FromInline(new NumberRun(new Number(0.0, CompositeNumberFormat.DefaultInvariant))));

		// Row 12: Other opex
		b[0, 12] = ContentCell.Empty;
		b[1, 12] = new(Text.FromString("Other opex"));
		b[2, 12] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));
		b[3, 12] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));
		b[4, 12] = new(Text.FromInline(new NumberRun(new Number(0.0, CompositeNumberFormat.DefaultInvariant))));
		b[5, 12] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));
		b[6, 12] = new(Text.FromInline(new NumberRun(new Number(0.0, CompositeNumberFormat.DefaultInvariant))));

		// Row 13: Total Opex (summary)
		b[0, 13] = new(Text.FromString("[subtotal]"));
		b[1, 13] = new(Text.FromString("Total Opex"));
		// Sum of rows 10 to 12: 0.3 + 0.4 + 0.1 = 0.8 actual and 0.3 + 0.3 + 0.1 = 0.7 for budget
		// and last year.
		b[2, 13] = new(Text.FromInline(new NumberRun(new Number(0.8, CompositeNumberFormat.DefaultInvariant))));
		b[3, 13] = new(Text.FromInline(new NumberRun(new Number(0.7, CompositeNumberFormat.DefaultInvariant))));
		b[4, 13] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));
		b[5, 13] = new(Text.FromInline(new NumberRun(new Number(0.7, CompositeNumberFormat.DefaultInvariant))));
		b[6, 13] = new(Text.FromInline(new NumberRun(new Number(0.1, CompositeNumberFormat.DefaultInvariant))));

		// Row 14: EBITDA (final total)
		b[0, 14] = new(Text.FromString("[total]"));
		b[1, 14] = new(Text.FromString("EBITDA"));
		// This is the only row tagged [total] rather than [subtotal]. Its budget value is gross
		// profit minus opex, 1.2 − 0.7 = 0.5.
		b[2, 14] = new(Text.FromInline(new NumberRun(new Number(0.8, CompositeNumberFormat.DefaultInvariant))));
		b[3, 14] = new(Text.FromInline(new NumberRun(new Number(0.5, CompositeNumberFormat.DefaultInvariant))));
		b[4, 14] = new(Text.FromInline(new NumberRun(new Number(0.3, CompositeNumberFormat.DefaultInvariant))));
		b[5, 14] = new(Text.FromInline(new NumberRun(new Number(0.5, CompositeNumberFormat.DefaultInvariant))));
		b[6, 14] = new(Text.FromInline(new NumberRun(new Number(0.2, CompositeNumberFormat.DefaultInvariant))));

		// Row 15: Spacer
		b[0, 15] = ContentCell.Empty;
		// Every column of the spacer row, including the marker column, is ContentCell.Empty, so
		// the row carries no marker at all.
		b[1, 15] = ContentCell.Empty;
		b[2, 15] = ContentCell.Empty;
		b[3, 15] = ContentCell.Empty;
		b[4, 15] = ContentCell.Empty;
		b[5, 15] = ContentCell.Empty;
		b[6, 15] = ContentCell.Empty;

		// Rows 16-18: KPIs showing percentage metrics
		b[0, 16] = new(Text.FromString("[kpi]"));
		b[1, 16] = new(Text.FromString("Gross margin"));
		// KPI values are fractions paired with CompositeNumberFormat.Percent, not whole
		// percentages. Gross margin is Gross profit over Total Sales: 1.5 / 5.7 ≈ 0.263 actual and
		// 1.2 / 5.0 = 0.240 for budget and last year.
		b[2, 16] = new(Text.FromInline(new NumberRun(new Number(0.263, CompositeNumberFormat.Percent))));
		b[3, 16] = new(Text.FromInline(new NumberRun(new Number(0.240, CompositeNumberFormat.Percent))));
		// KPI rows leave both Δ columns empty instead of storing a deviation, so code reading
		// these rows meets Empty cells in numeric columns.
		b[4, 16] = ContentCell.Empty;
		b[5, 16] = new(Text.FromInline(new NumberRun(new Number(0.240, CompositeNumberFormat.Percent))));
		b[6, 16] = ContentCell.Empty;

		b[0, 17] = new(Text.FromString("[kpi]"));
		b[1, 17] = new(Text.FromString("G&A as % of sales"));
		b[2, 17] = new(Text.FromInline(new NumberRun(new Number(0.061, CompositeNumberFormat.Percent))));
		b[3, 17] = new(Text.FromInline(new NumberRun(new Number(0.060, CompositeNumberFormat.Percent))));
		b[4, 17] = ContentCell.Empty;
		b[5, 17] = new(Text.FromInline(new NumberRun(new Number(0.064, CompositeNumberFormat.Percent))));
		b[6, 17] = ContentCell.Empty;

		b[0, 18] = new(Text.FromString("[kpi]"));
		b[1, 18] = new(Text.FromString("Other OPEX as % of sales"));
		// Other opex over Total Sales: 0.1 / 5.7 ≈ 0.018 actual and 0.1 / 5.0 = 0.020 for budget
		// and last year.
		b[2, 18] = new(Text.FromInline(new NumberRun(new Number(0.018, CompositeNumberFormat.Percent))));
		b[3, 18] = new(Text.FromInline(new NumberRun(new Number(0.020, CompositeNumberFormat.Percent))));
		b[4, 18] = ContentCell.Empty;
		b[5, 18] = new(Text.FromInline(new NumberRun(new Number(0.020, CompositeNumberFormat.Percent))));
		b[6, 18] = ContentCell.Empty;

		// Define dimensions: columns are [group, mEUR, Actual, Budget, Δ, Last Year, Δ]
		ImmutableArray<DataDimensionDefinition>.Builder columnDimensions = ImmutableArray.CreateBuilder<DataDimensionDefinition>(b.ColumnCount);
		// The builder's capacity equals the column count, and MoveToImmutable throws unless the
		// count equals the capacity. This loop must therefore add exactly one definition per
		// column.
		for (int i = 0; i < b.ColumnCount; i++)
		{
			// Each definition gets a new key from DataDimensionKey.CreateUnique on every call,
			// plus a 1-based name, so index 0 is named "Column 1". The names do not reuse the
			// labels in row 2.
			columnDimensions.Add(new(DataDimensionKey.CreateUnique(), $"Column {i + 1}", true));
		}

		// Rows: each row represents one dimension value
		ImmutableArray<DataDimensionDefinition>.Builder rowDimensions = ImmutableArray.CreateBuilder<DataDimensionDefinition>(b.RowCount);
		// The same capacity rule applies here: one definition per row, 19 in total, counting the
		// marker, header and spacer rows.
		for (int r = 0; r < b.RowCount; r++)
		{
			rowDimensions.Add(new(DataDimensionKey.CreateUnique(), $"Row {r + 1}", true));
		}

		// Column definitions are passed first and row definitions second; swapping them would pair
		// 7 definitions with the 19-row axis.
		return b.ToImmutable(
			columnDimensions.MoveToImmutable(),
			rowDimensions.MoveToImmutable());
	}
}
