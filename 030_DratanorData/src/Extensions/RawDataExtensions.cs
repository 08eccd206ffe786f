/*
 * Flattens RawData's column-by-row grid of content cells into a DenseDataStorage. The column and
 * row definitions pass through unchanged, and each cell is stored in an immutable dictionary under
 * the pair of its column key and row key.
 */
namespace Dratanor.Data.Extensions;

using System.Collections.Immutable;

using Dratanor.Data.Infrastructure;

public static class RawDataExtensions
{
    /// <summary>
    /// Converts RawData to DenseDataStorage.
    /// </summary>
    /// <param name="rawData">The raw data to convert</param>
    /// <returns>Dense data storage instance</returns>
    public static DenseDataStorage ToDenseDataStorage(
        this RawData<ContentCell> rawData)
    {
        // A null rawData throws ArgumentNullException before any member is read.
        ArgumentNullException.ThrowIfNull(rawData);

        // Extract dimensions
        ImmutableArray<DataDimensionDefinition> columns = rawData.Columns;
        ImmutableArray<DataDimensionDefinition> rows = rawData.Rows;

        // Convert cells to dictionary
        ImmutableDictionary<CellDataKey, ContentCell> cells =
            ConvertToCellDictionary(rawData);

        return new DenseDataStorage(
            columns: columns,
            rows: rows,
            cells: cells);
    }

    /// <summary>
    /// Converts 2D array of cells to immutable dictionary with proper keys.
    /// </summary>
    private static ImmutableDictionary<CellDataKey, ContentCell> ConvertToCellDictionary(
        RawData<ContentCell> rawData)
    {
        ImmutableArray<DataDimensionDefinition> columns = rawData.Columns;
        ImmutableArray<DataDimensionDefinition> rows = rawData.Rows;

        ImmutableDictionary<CellDataKey, ContentCell>.Builder builder =
            ImmutableDictionary.CreateBuilder<CellDataKey, ContentCell>();

        // Pairs every column index with every row index, so a 2×3 grid gives six entries, and an
        // empty dimension gives an empty dictionary.
        for (int column = 0; column < columns.Length; ++column)
        {
            DataDimensionKey columnKey = columns[column].Key;

            for (int row = 0; row < rows.Length; ++row)
            {
                DataDimensionKey rowKey = rows[row].Key;
                // The indexer takes the column first, then the row.
                ContentCell cell = rawData[column, row];

                var key = new CellDataKey(columnKey, rowKey);

                // Add throws if an equal key is already in the builder.
                builder.Add(key, cell);
            }
        }

        return builder.ToImmutable();
    }
}
