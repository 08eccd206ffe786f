/*
 * Contract a grid editor reads from and writes to. It gives the grid's size, the content of each
 * cell, each column's width and each row's height. It also offers hide, unhide, insert and remove
 * operations. ContentChanged and StructureChanged are separate events, so content and structure
 * changes can be told apart. Bulk operations take immutable arrays of indices or cell pairs, so
 * callers build the whole set before calling.
 */
using Dratanor.Oak.UI.Controls;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;

namespace Dratanor.Oak.UI.Controls.DataGridEditor
{
    public interface IDataGridEditorDataSource
    {
        int ColumnCount { get; }
        int RowCount { get; }

        IEvent<IDataGridEditorDataSource, System.EventArgs> ContentChanged { get; }
        IEvent<IDataGridEditorDataSource, System.EventArgs> StructureChanged { get; }

        /// <summary>
        /// Cells are addressed as (columnIndex, rowIndex) tuples, column first, the same order as
        /// GetCellContent's parameters.
        /// </summary>
        void ClearCellContent(ImmutableArray<(int columnIndex, int rowIndex)> cells);
        DataGridCellInfo GetCellContent(int columnIndex, int rowIndex);
        DataGridColumnInfo GetColumn(int index);
        double GetColumnWidth(int columnIndex);
        DataGridRowInfo GetRow(int index);
        double GetRowHeight(int rowIndex);

        void HideColumns(ImmutableArray<int> indices);
        void HideRows(ImmutableArray<int> indices);

        void InsertColumns(ImmutableArray<int> indecies);
        void InsertRows(ImmutableArray<int> indecies);

        void RemoveColumns(ImmutableArray<int> insertionPoints);
        void RemoveRows(ImmutableArray<int> insertionPoints);

        /// <summary>
        /// Three overloads: one value for many cells, a separate value for each cell through the
        /// dictionary, or one value for one cell.
        /// </summary>
        void SetCellContent(ImmutableArray<(int columnIndex, int rowIndex)> cells, Text value);
        void SetCellContent(ImmutableDictionary<(int columnIndex, int rowIndex), Text> values);
        void SetCellContent(int columnIndex, int rowIndex, Text value);

        void SetColumnWidth(int columnIndex, double width);
        void SetRowHeight(int rowIndex, double height);

        void UnhideColumns(ImmutableArray<int> indices);
        void UnhideRows(ImmutableArray<int> indices);
    }
}
