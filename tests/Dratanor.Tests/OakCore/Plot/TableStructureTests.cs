/*
 * Checks how a derived row structure over one column of numbers becomes a table snapshot. Edited
 * row types and deletions survive reading the data again, sorting moves only content rows, and
 * inserted rows take their type and place from a named neighbour. The helpers build embedded data,
 * derive one structure dimension per data row with deterministic keys, and snapshot it with the
 * default column structure.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Xunit;
using Ordering = Dratanor.Oak.Core.Tables.Ordering;

namespace Dratanor.Tests.OakCore.Plot;

public sealed class TableStructureTests
{
    // One column of numbers, one row per value; returns the data and the row keys in data order.
    private static (PipelineData Data, DataDimensionKey Column, ImmutableArray<DataDimensionKey> Rows) Numbers(params double[] values)
    {
        // One column and one row per value; the loop then writes each value as a number cell.
        var data = EmbeddedData.CreateEmpty(1, values.Length);
        var column = data.Columns[0].Key;
        for (var i = 0; i < values.Length; i++)
            data = data.SetCell(new CellDataKey(column, data.Rows[i].Key), new ContentCell(Text.FromInline(new NumberRun(new Number(values[i])))));
        // Row keys come back in data order, so tests can address rows by the index of their value.
        return (new PipelineData(data), column, data.Rows.Select(x => x.Key).ToImmutableArray());
    }

    private static DimensionStructure DerivedRows(PipelineData data) =>
        Structure.Default.RowStructure.GenerateDerived(data.Rows, Structure.GenerateDeterministicStructureKey);

    private static Structure.Snapshot Snapshot(DimensionStructure rows, PipelineData data, TableObjectKind kind = TableObjectKind.VisualGrid) =>
        new Structure(Structure.Default.ColumnStructure, rows, Structure.CurrentVersion).ToSnapshot(data, kind, LocalizationInfo.Invariant);

    /// <summary>
    /// Uses the same deterministic generator as DerivedRows, so a data row key maps to the
    /// structure key of its derived row.
    /// </summary>
    private static StructureDimensionKey Key(DataDimensionKey row) => Structure.GenerateDeterministicStructureKey(row);

    [Fact]
    public void Edited_rows_show_in_the_table_and_a_deleted_row_stays_away_when_the_data_is_read_again()
    {
        var (data, _, rows) = Numbers(2, 5, 1);

        var edited = DerivedRows(data)
            .ChangeDimensionTypes([Key(rows[0])], DimensionType.Header)
            .DeleteDimensions([Key(rows[2])]);
        var snapshot = Snapshot(edited, data);

        // The data still holds three rows, yet the deleted third row stays out of the snapshot.
        Assert.Equal([rows[0], rows[1]], snapshot.Rows.Select(x => x.DataKey));
        Assert.Equal([DimensionType.Header, DimensionType.Content], snapshot.Rows.Select(x => x.DimensionType));
        // The default column structure yields the single data column.
        Assert.Single(snapshot.Columns);
    }

    [Fact]
    public void Sorting_orders_content_rows_by_the_column_values_while_headers_and_footers_keep_their_places()
    {
        var (data, column, rows) = Numbers(0, 2, 5, 1, 9);
        var sorted = DerivedRows(data)
            .ChangeDimensionTypes([Key(rows[0])], DimensionType.Header)
            .ChangeDimensionTypes([Key(rows[4])], DimensionType.Footer)
            .WithSortingDefinition(new SortingDefinition([new SortingDefinitionRule(column, SortingDirection.Descending)]));

        // Values are 0, 2, 5, 1, 9. The header (0) stays first and the footer (9) stays last,
        // while content 2, 5, 1 sorts descending to 5, 2, 1, which is rows 2, 1, 3.
        Assert.Equal([rows[0], rows[2], rows[1], rows[3], rows[4]], Snapshot(sorted, data).Rows.Select(x => x.DataKey));
        // A financial table keeps the order of its rows.
        Assert.Equal(rows, Snapshot(sorted, data, TableObjectKind.FinancialTable).Rows.Select(x => x.DataKey));
    }

    [Fact]
    public void An_inserted_row_copies_the_type_of_its_neighbour_and_an_unknown_neighbour_throws()
    {
        var (data, _, rows) = Numbers(1, 2);
        var header = DerivedRows(data).ChangeDimensionTypes([Key(rows[0])], DimensionType.Header);
        var added = DataDimensionKey.CreateUnique();

        // Key maps the new data key to its structure key, and the identity function is passed for
        // sizes.
        var inserted = header.InsertDimensions([Key(rows[0])], [added], Ordering.After, Key, size => size);

        Assert.Equal([rows[0], added, rows[1]], inserted.Dimensions.Select(x => x.DataKey));
        // The row inserted after the header copies its Header type.
        Assert.Equal(DimensionType.Header, inserted.Dimensions[1].DimensionType);
        // The new row is not in header, the structure before insertion, so naming it as the
        // neighbour throws.
        Assert.Throws<InvalidOperationException>(() => header.InsertDimensions([Key(added)], [added], Ordering.Before, Key, size => size));
    }

    [Fact]
    public void Rows_inserted_after_neighbours_named_out_of_order_each_land_beside_their_own_neighbour()
    {
        var (data, _, rows) = Numbers(1, 2, 3);
        var (afterLast, afterFirst) = (DataDimensionKey.CreateUnique(), DataDimensionKey.CreateUnique());

        // Neighbours and new rows pair by position: afterLast goes with rows[2] and afterFirst
        // with rows[0], whatever order the neighbours are named in.
        var inserted = DerivedRows(data).InsertDimensions([Key(rows[2]), Key(rows[0])], [afterLast, afterFirst], Ordering.After, Key, size => size);

        Assert.Equal([rows[0], afterFirst, rows[1], rows[2], afterLast], inserted.Dimensions.Select(x => x.DataKey));
    }
}
