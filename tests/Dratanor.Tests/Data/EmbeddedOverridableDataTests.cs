/*
 * Checks that on embedded data a later SetCell wins over an earlier edit of the same key, even
 * when the row was appended between the two.
 */
using Dratanor.Data.Infrastructure;
using Xunit;

namespace Dratanor.Tests.Data;

public sealed class EmbeddedOverridableDataTests
{
    [Fact]
    public void A_cell_set_after_its_row_was_appended_is_not_shadowed_by_an_earlier_edit()
    {
        var data = EmbeddedOverridableData.CreateEmpty(1, 1);
        var row = DataDimensionKey.CreateUnique();
        var key = new CellDataKey(data.Columns[0].Key, row);

        // The first edit targets a row that has not been appended yet.
        data = data.SetCell(key, new ContentCell(Text.FromString("old")))
            .WithAppendedRows([row])
            .SetCell(key, new ContentCell(Text.FromString("new")));

        Assert.Equal("new", data.GetCell(key).Content.ToPlainText());
    }
}
