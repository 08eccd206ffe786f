/*
 * Checks inserting several columns in one DenseDataStorage call, where each new column is paired
 * with its own anchor column.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Xunit;

namespace Dratanor.Tests.Data;

public sealed class DenseDataStorageTests
{
    private static DataDimensionDefinition Column(string name) => new(DataDimensionKey.CreateUnique(), name, true);

    [Fact]
    public void Columns_inserted_at_once_each_land_before_their_own_point()
    {
        ImmutableArray<DataDimensionDefinition> columns = [Column("A"), Column("B"), Column("C")];
        var storage = new DenseDataStorage(columns, [], ImmutableDictionary<CellDataKey, ContentCell>.Empty);

        // X is paired with B and Y with C. With false, each lands before its own anchor, giving A
        // X B Y C rather than both before one point.
        var inserted = storage.WithInsertedColumns([columns[1].Key, columns[2].Key], false, [Column("X"), Column("Y")]);

        Assert.Equal(["A", "X", "B", "Y", "C"], inserted.Columns.Select(c => c.Name));
    }
}
