/*
 * A value identifying one grid cell by a CellDataKey that combines the column's and row's
 * dimension keys. The full constructor rejects a null owner, column or row and derives the key
 * from them. The placeholder constructor sets only the key and leaves the owner, column and row
 * unset. Index lookups delegate to the owning collection.
 */
using Dratanor.Data.Infrastructure;
using System;

namespace Dratanor.Oak.UI.Controls
{
    public struct DataGridCellInfo
    {
        private readonly DataGridCellsCollection _owner;

        // Initializes a new instance of DataGridCellInfo for a placeholder cell
        internal DataGridCellInfo(CellDataKey cellKey)
            : this()
        {
            CellKey = cellKey;
            Column = null;
            Row = null;
        }

        internal DataGridCellInfo(DataGridColumn column, DataGridRow row, DataGridCellsCollection owner)
            : this()
        {
            _owner = owner ?? throw new ArgumentNullException("owner");
            Column = column ?? throw new ArgumentNullException("column");
            Row = row ?? throw new ArgumentNullException("row");
            CellKey = new CellDataKey(Column.DimensionKey, Row.DimensionKey);
        }

        public CellDataKey CellKey { get; }

        public DataGridColumn Column { get; }

        /// <summary>
        /// Unset is the default value, so it reports false here.
        /// </summary>
        public bool IsValid => CellKey != default;

        public DataGridRow Row { get; }

        internal static DataGridCellInfo Unset => default;

        internal int GetColumnIndex() => _owner.GetColumnIndex(CellKey);

        internal int GetRowIndex() => _owner.GetRowIndex(CellKey);
    }
}
