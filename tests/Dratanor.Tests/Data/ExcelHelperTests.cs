/*
 * Checks R1C1 range parsing: a row-only reference spans every column, and a column-only reference
 * spans every row.
 */
using Dratanor.Data.Helpers;
using Dratanor.Data.Primitives;
using Xunit;

namespace Dratanor.Tests.Data;

public sealed class ExcelHelperTests
{
    [Fact]
    public void An_R1C1_row_reference_gives_those_rows_across_all_columns_and_a_column_reference_the_columns()
    {
        var rows = ExcelHelper.ParseR1C1ReferenceStyle("R2:R4")!;
        var columns = ExcelHelper.ParseR1C1ReferenceStyle("C2:C4")!;

        Assert.IsType<FullColumnSpan>(rows.Columns);
        // Start and End are the numbers as written, 2 and 4, with no shift to zero-based.
        Assert.Equal((2, 4), (rows.Rows.Start, rows.Rows.End));
        Assert.IsType<FullRowSpan>(columns.Rows);
        Assert.Equal((2, 4), (columns.Columns.Start, columns.Columns.End));
    }
}
