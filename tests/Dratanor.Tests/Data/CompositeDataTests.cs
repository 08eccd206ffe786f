/*
 * Checks that CompositeData over external data keeps a cell typed where an external column crosses
 * a row appended as embedded data. The cell is read back through GetCell.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Xunit;

namespace Dratanor.Tests.Data;

public sealed class CompositeDataTests
{
    [Fact]
    public void A_cell_set_where_an_external_column_meets_an_embedded_row_is_read_back()
    {
        var column = DataDimensionKey.CreateUnique();
        var externalRow = DataDimensionKey.CreateUnique();
        var embeddedRow = DataDimensionKey.CreateUnique();
        var external = new ExternalData(new DenseDataStorage(
            [new DataDimensionDefinition(column, "A", true)],
            [new DataDimensionDefinition(externalRow, "1", true)],
            ImmutableDictionary<CellDataKey, ContentCell>.Empty), DateTime.UtcNow);
        var key = new CellDataKey(column, embeddedRow);

        // The row is appended before SetCell runs, so the key's row already exists when the cell
        // is set.
        var data = new CompositeData(new ExternalOverridableData(external))
            .WithAppendedRows([embeddedRow])
            .SetCell(key, new ContentCell(Text.FromString("typed")));

        Assert.Equal("typed", data.GetCell(key).Content.ToPlainText());
    }
}
