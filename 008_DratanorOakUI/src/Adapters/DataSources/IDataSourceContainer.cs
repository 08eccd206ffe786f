/*
 * Describes the data behind a grid editor as columns and rows, with cells read and written by
 * (column, row) index pairs. Whole columns and rows can be inserted, removed, hidden, unhidden and
 * sized. DetectChanges takes another container and answers with two separate flags, one for
 * structure and one for data. Batch operations take immutable arrays, so the caller hands over the
 * full set of indices in one call.
 */
using Dratanor.Oak.UI.Controls;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.UI.Controls.DataGridEditor;

namespace Dratanor.Oak.UI.Adapters.DataSources
{
    public interface IDataSourceContainer
    {
        int ColumnCount { get; }

        int RowCount { get; }

        /// <summary>
        /// Each tuple names the column index first, then the row index.
        /// </summary>
        void ClearCell(ImmutableArray<(int columnIndex, int rowIndex)> cells);

        (bool structureChanged, bool dataChanged) DetectChanges(IDataSourceContainer container);

        DataGridCellInfo GetCellContent(int columnIndex, int rowIndex);

        DataGridColumnInfo GetColumn(int index);

        double GetColumnWidth(int columnIndex);

        DataGridRowInfo GetRow(int index);

        double GetRowHeight(int rowIndex);

        void HideColumns(ImmutableArray<int> indices);

        void HideRows(ImmutableArray<int> indices);

        void InsertColumns(ImmutableArray<int> indices);

        void InsertRows(ImmutableArray<int> indices);

        void RemoveColumns(ImmutableArray<int> indices);

        void RemoveRows(ImmutableArray<int> indices);

        /// <summary>
        /// Gives one value for many keys; the next overload maps each key to its own value, and the
        /// one after sets a single cell.
        /// </summary>
        void SetCellContent(ImmutableArray<(int columnIndex, int rowIndex)> keys, Text value);

        void SetCellContent(ImmutableDictionary<(int columnIndex, int rowIndex), Text> values);

        void SetCellContent(int columnIndex, int rowIndex, Text value);

        void SetColumnWidth(int columnIndex, double width);

        void SetRowHeight(int rowIndex, double height);

        void UnhideColumns(ImmutableArray<int> indices);

        void UnhideRows(ImmutableArray<int> indices);
    }
}
