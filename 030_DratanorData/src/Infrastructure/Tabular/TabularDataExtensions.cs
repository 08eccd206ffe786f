/*
 * Helpers over ITabularData that snapshot it into dense or raw storage, compare cell content, crop
 * overridden data to a smaller size and dump it as text. Cells are read through GetCell(row,
 * column). Bake and ToRawData name column definitions C0, C1, … and rows R0, R1, …, keeping each
 * dimension's key and visibility.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Text;
using Dratanor.Serialization;

namespace Dratanor.Data.Infrastructure.Tabular;

[Stability(Stability.Stable)]
public static class TabularDataExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsEmpty(this ITabularData tabularData) => tabularData.ColumnCount == 0 || tabularData.RowCount == 0;

    public static DenseDataStorage Bake(this ITabularData tabularData)
    {
        ImmutableArray<DataDimensionDefinition> columns = tabularData.Columns.Select((c, i) => new DataDimensionDefinition(c.TabularKey, $"C{i}", c.IsVisible)).ToImmutableArray();
        ImmutableArray<DataDimensionDefinition> rows = tabularData.Rows.Select((r, i) => new DataDimensionDefinition(r.TabularKey, $"R{i}", r.IsVisible)).ToImmutableArray();

        // Keys combine the column and row dimension keys, so a duplicate key among the columns or
        // among the rows would make Add throw.
        ImmutableDictionary<CellDataKey, ContentCell>.Builder dict = ImmutableDictionary.CreateBuilder<CellDataKey, ContentCell>();

        for (int r = 0; r < tabularData.RowCount; r++)
        {
            for (int c = 0; c < tabularData.ColumnCount; c++)
            {
                CellDataKey key = new CellDataKey(columns[c].Key, rows[r].Key);
                ContentCell value = tabularData.GetCell(r, c);
                dict.Add(key, value);
            }
        }

        return new DenseDataStorage(columns, rows, dict.ToImmutable());
    }

    public static RawData<ContentCell> ToRawData(this ITabularData tabularData, bool clearFormulas = false)
    {
        RawData<ContentCell>.Builder builder = RawData<ContentCell>.CreateBuilder(tabularData.ColumnCount, tabularData.RowCount);
        for (int c = 0; c < tabularData.ColumnCount; c++)
        {
            for (int r = 0; r < tabularData.RowCount; r++)
            {
                ContentCell cell = tabularData.GetCell(r, c);
                // The raw builder is indexed [column, row], the reverse of GetCell; with
                // clearFormulas each cell is stored with its formula set to null.
                builder[c, r] = clearFormulas ? cell.WithFormula(null) : cell;
            }
        }

        ImmutableArray<DataDimensionDefinition> columns =
            tabularData.Columns.Select((c, i) => new DataDimensionDefinition(c.TabularKey, $"C{i}", c.IsVisible)).ToImmutableArray();
        ImmutableArray<DataDimensionDefinition> rows =
            tabularData.Rows.Select((r, i) => new DataDimensionDefinition(r.TabularKey, $"R{i}", r.IsVisible)).ToImmutableArray();

        return builder.ToImmutable(columns, rows);
    }

    public static bool IsDataEqual(this ITabularData self, ITabularData other)
    {
        if (ReferenceEquals(self, other))
        {
            return true;
        }

        // Equal dimensions are required before any cell is read; then every cell is compared with
        // ContentConfig.All, and the first mismatch ends the scan.
        if (self.RowCount != other.RowCount || self.ColumnCount != other.ColumnCount)
        {
            return false;
        }

        for (int col = 0; col < self.RowCount; col++)
        {
            for (int row = 0; row < self.ColumnCount; row++)
            {
                ContentCell left = self.GetCell(col, row);
                ContentCell right = other.GetCell(col, row);
                if (!left.IsDataEqual(right, ContentConfig.All))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public static bool IsCellsDataEqual(this ITabularData self, IEnumerable<(int source, int target)> cells, ITabularData other)
    {
        if (ReferenceEquals(self, other))
        {
            return true;
        }

        // Each pair's first item is used as the column and its second as the row. A pair outside
        // either table fails the comparison, an empty sequence returns true, and the reference
        // check above returns true before any pair is checked.
        foreach ((int col, int row) in cells)
        {
            if (row >= self.RowCount || col >= self.ColumnCount || row >= other.RowCount || col >= other.ColumnCount)
            {
                return false;
            }

            ContentCell left = self.GetCell(row, col);
            ContentCell right = other.GetCell(row, col);
            if (!left.IsDataEqual(right, ContentConfig.All))
            {
                return false;
            }
        }

        return true;
    }

    public static EmbeddedOverridableData CropData(this ITabularData sourceTabular, EmbeddedOverridableData data, int newRowCount, int newColumnCount)
    {
        EmbeddedOverridableData result = data;

        // Only shrinking removes anything: the keys of the trailing columns past newColumnCount
        // are collected, so 5 columns cropped to 3 removes the keys of columns 3 and 4, while a
        // larger or equal count leaves the data untouched. Rows follow the same rule.
        if (newColumnCount < sourceTabular.ColumnCount)
        {
            ImmutableArray<DataDimensionKey> columnRemovalKeys = sourceTabular.Columns.Skip(newColumnCount).Select(x => x.TabularKey).ToImmutableArray();
            result = result.WithRemovedColumns(columnRemovalKeys);
        }

        if (newRowCount < sourceTabular.RowCount)
        {
            ImmutableArray<DataDimensionKey> rowRemovalKeys = sourceTabular.Rows.Skip(newRowCount).Select(x => x.TabularKey).ToImmutableArray();
            result = result.WithRemovedRows(rowRemovalKeys);
        }

        return result;
    }

    public static string Dump(this ITabularData data)
    {
        StringBuilder sbb = new StringBuilder();
        // The header shows the runtime type, RowCount x ColumnCount and the hash code, followed by
        // one line per row with each cell's FormulaOrPlainText quoted and separated by commas.
        sbb.AppendLine($"Tabular {data.GetType()} {data.RowCount}x{data.ColumnCount} [{data.GetHashCode()}]");
        for (int row = 0; row < data.RowCount; row++)
        {
            for (int col = 0; col < data.ColumnCount; col++)
            {
                sbb.Append($"\"{data.GetCell(row, col).Data.FormulaOrPlainText}\"");
                if (col < data.ColumnCount - 1)
                {
                    sbb.Append(", ");
                }
            }

            sbb.AppendLine();
        }

        return sbb.ToString();
    }
}
