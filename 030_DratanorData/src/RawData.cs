/*
 * Stores a fixed grid of values addressed by column and row, kept row-major in one immutable array
 * of length columns × rows. Values are filled through the nested Builder, whose ToImmutable copies
 * them and pairs them with column and row definitions. Sort builds a new instance where both the
 * definitions and the cell values are moved to the positions that key-to-index maps assign.
 * WithDimensionDefinitions swaps the definitions but reuses the same value array, so the counts
 * must still multiply to its length.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Dratanor.Data.Infrastructure;

namespace Dratanor.Data;

public sealed class RawData<T> : IRawData<T> where T : class
{
    /// <summary>
    /// Row-major layout, where one row's cells are contiguous; for example, with 3 columns, cell
    /// (2, 1) sits at index 5.
    /// </summary>
    private readonly ImmutableArray<T> _values;

    public static Builder CreateBuilder(int columnCount, int rowCount)
        => new(columnCount, rowCount);

    private RawData(ImmutableArray<DataDimensionDefinition> columns, ImmutableArray<DataDimensionDefinition> rows, ImmutableArray<T> values)
    {
        // For example, 3 columns and 2 rows need exactly 6 values, or the constructor throws.
        if (values.Length != columns.Length * rows.Length)
        {
            throw new ArgumentException($"The size of the array must match the column count * row count: {values.Length} != {columns.Length} * {rows.Length}");
        }

        this.Columns = columns;
        this.Rows = rows;
        this._values = values;
    }

    public ImmutableArray<DataDimensionDefinition> Columns { get; }

    public ImmutableArray<DataDimensionDefinition> Rows { get; }

    IReadOnlyList<DataDimensionDefinition> IRawData<T>.Columns => Columns;

    IReadOnlyList<DataDimensionDefinition> IRawData<T>.Rows => Rows;

    public T this[int columnIndex, int rowIndex]
    {
        get
        {
            if (columnIndex < 0 || columnIndex >= this.Columns.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex));
            }

            if (rowIndex < 0 || rowIndex >= this.Rows.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(rowIndex));
            }

            int index = GetIndex(columnIndex, rowIndex, this.Columns.Length);
            return this._values[index];
        }
    }

    /// <summary>
    /// Row-major offset: column 2, row 1 with 3 columns gives 1 × 3 + 2 = 5.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetIndex(int columnIndex, int rowIndex, int columnCount)
        => rowIndex * columnCount + columnIndex;

    /// <summary>
    /// Puts each definition at the index the map gives for its key; a key missing from the map
    /// throws KeyNotFoundException.
    /// </summary>
    private static ImmutableArray<DataDimensionDefinition> SortDimensionDefinitions(ImmutableArray<DataDimensionDefinition> defintions, ImmutableDictionary<DataDimensionKey, int> keyToIndexMap)
    {
        DataDimensionDefinition?[] holder = new DataDimensionDefinition?[defintions.Length];

        foreach (DataDimensionDefinition dimension in defintions)
        {
            int index = keyToIndexMap[dimension.Key];
            holder[index] = dimension;
        }

        // Wraps the array without copying; the null-forgiving operator assumes every slot was
        // filled.
        return ImmutableCollectionsMarshal.AsImmutableArray(holder)!;
    }

    /// <summary>
    /// Moves each original cell to the position that its column key and row key map to, so values
    /// stay attached to their definitions after reordering.
    /// </summary>
    private ImmutableArray<T> SortMatrix(
        ImmutableDictionary<DataDimensionKey, int> columnIndexMap,
        ImmutableDictionary<DataDimensionKey, int> rowIndexMap,
        int columnCount,
        int rowCount)
    {
        T?[] holder = new T?[columnCount * rowCount];

        for (int columnIndex = 0; columnIndex < columnCount; ++columnIndex)
        {
            for (int rowIndex = 0; rowIndex < rowCount; ++rowIndex)
            {
                int indexInSortedArray = columnIndexMap[this.Columns[columnIndex].Key];
                int rowInSortedArray = rowIndexMap[this.Rows[rowIndex].Key];

                // The target index uses columnCount, the column count of the sorted layout, so
                // columns and rows must keep their counts.
                holder[GetIndex(indexInSortedArray, rowInSortedArray, columnCount)] = this[columnIndex, rowIndex];
            }
        }

        return ImmutableCollectionsMarshal.AsImmutableArray(holder)!;
    }

    public RawData<T> Sort(ImmutableDictionary<DataDimensionKey, int> columnIndexMap, ImmutableDictionary<DataDimensionKey, int> rowIndexMap)
    {
        ImmutableArray<DataDimensionDefinition> rawColumns = SortDimensionDefinitions(this.Columns, columnIndexMap);
        ImmutableArray<DataDimensionDefinition> rawRows = SortDimensionDefinitions(this.Rows, rowIndexMap);

        ImmutableArray<T> rawValue = SortMatrix(columnIndexMap, rowIndexMap, rawColumns.Length, rawRows.Length);

        // Builder rejects zero counts, so Sort throws ArgumentOutOfRangeException when either
        // dimension is empty.
        var builder = new RawData<T>.Builder(rawColumns.Length, rawRows.Length);

        for (int columnIndex = 0; columnIndex < rawColumns.Length; ++columnIndex)
        {
            for (int rowIndex = 0; rowIndex < rawRows.Length; ++rowIndex)
            {
                builder[columnIndex, rowIndex] = rawValue[GetIndex(columnIndex, rowIndex, rawColumns.Length)];
            }
        }

        // ToImmutable copies the values again and rechecks the grid size against the sorted
        // definitions.
        return builder.ToImmutable(rawColumns, rawRows);
    }

    /// <summary>
    /// Only the definitions change; the constructor throws if the new counts no longer multiply to
    /// the value count.
    /// </summary>
    public RawData<T> WithDimensionDefinitions(ImmutableArray<DataDimensionDefinition> columns, ImmutableArray<DataDimensionDefinition> rows)
        => new(columns, rows, this._values);

    public sealed class Builder : IEnumerable<T>
    {
        private readonly int _columnCount;

        private readonly int _rowCount;

        private readonly T[] _values;

        /// <summary>
        /// Both counts must be at least 1; otherwise ArgumentOutOfRangeException is thrown.
        /// </summary>
        public Builder(int columnCount, int rowCount)
        {
            ArgumentOutOfRangeException.ThrowIfNegativeOrZero(columnCount);
            ArgumentOutOfRangeException.ThrowIfNegativeOrZero(rowCount);

            this._columnCount = columnCount;
            this._rowCount = rowCount;

            // Every cell starts as null, because T is a reference type, until it is set.
            this._values = new T[columnCount * rowCount];
        }

        public int ColumnCount => this._columnCount;

        public int RowCount => this._rowCount;

        public T this[int columnIndex, int rowIndex]
        {
            get
            {
                if (columnIndex < 0 || columnIndex >= this._columnCount)
                {
                    throw new ArgumentOutOfRangeException(nameof(columnIndex));
                }

                if (rowIndex < 0 || rowIndex >= this._rowCount)
                {
                    throw new ArgumentOutOfRangeException(nameof(rowIndex));
                }

                int index = GetIndex(columnIndex, rowIndex, this._columnCount);
                return this._values[index];
            }
            set
            {
                if (columnIndex < 0 || columnIndex >= this._columnCount)
                {
                    throw new ArgumentOutOfRangeException(nameof(columnIndex));
                }

                if (rowIndex < 0 || rowIndex >= this._rowCount)
                {
                    throw new ArgumentOutOfRangeException(nameof(rowIndex));
                }

                int index = GetIndex(columnIndex, rowIndex, this._columnCount);
                this._values[index] = value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        /// <summary>
        /// Yields the values in storage order: all of row 0, then row 1, and so on.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (T value in this._values)
            {
                yield return value;
            }
        }

        /// <summary>
        /// The array is copied, so later writes through the builder do not change the returned
        /// instance.
        /// </summary>
        public RawData<T> ToImmutable(ImmutableArray<DataDimensionDefinition> columns, ImmutableArray<DataDimensionDefinition> rows)
            => new(columns, rows, ImmutableArray.ToImmutableArray(this._values));
    }
}
