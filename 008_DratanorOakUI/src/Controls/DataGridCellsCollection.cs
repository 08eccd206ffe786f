/*
 * Keeps every cell value of a data source in one flat row-major array, with dictionaries mapping
 * each column key and row key to its position. SetDataSource drops any earlier source, rebuilds
 * the array and the key maps, then raises a Reset notification so listeners reload everything.
 * Positions are turned into array slots by GetIndex. Key lookups return -1 when a key is not
 * mapped. The owning grid supplies the column and row objects for each cell's info.
 */
using Dratanor.Data.Infrastructure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.UI.Controls
{
    internal sealed class DataGridCellsCollection : IEnumerable, INotifyCollectionChanged
    {
        private readonly Dictionary<DataDimensionKey, int> _columnIndices;
        private readonly DataGrid _owner;
        private readonly Dictionary<DataDimensionKey, int> _rowIndices;
        private DataGridCellValue[] _cells;

        private int _columnCount;
        private IDataGridDataSource _dataSource;
        private int _rowCount;

        internal DataGridCellsCollection(DataGrid owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _columnIndices = new Dictionary<DataDimensionKey, int>();
            _rowIndices = new Dictionary<DataDimensionKey, int>();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int ColumnCount => _columnCount;

        public int RowCount => _rowCount;

        private void FireCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int GetIndex(int columnIndex, int rowIndex, int columnCount)
        {
            // Row-major layout: with 3 columns, column 1 of row 2 lands at slot 2 * 3 + 1 = 7.
            return rowIndex * columnCount + columnIndex;
        }

        private void UpdateCellContent()
        {
            if (_dataSource == null)
            {
                return;
            }

            // The counts are stored before the empty check, so ColumnCount and RowCount reflect
            // the source even when no cells are built.
            _columnCount = _dataSource.Columns.Count;
            _rowCount = _dataSource.Rows.Count;

            int elementCount = _columnCount * _rowCount;
            // A source with zero columns or zero rows returns here without allocating, so
            // GetEnumerator yields nothing and the key maps stay empty.
            if (elementCount == 0)
            {
                return;
            }

            _cells = new DataGridCellValue[elementCount];

            DataGridColumnCollection columns;
            DataGridRowCollection rows;

            for (int i = 0; i < _dataSource.Columns.Count; i++)
            {
                var key = _dataSource.Columns[i].Key;
                // Dictionary.Add throws on a duplicate key, so column keys must be unique. It also
                // relies on ClearDataSource having emptied the map first.
                _columnIndices.Add(key, i);
            }

            for (int i = 0; i < _dataSource.Rows.Count; i++)
            {
                var key = _dataSource.Rows[i].Key;
                _rowIndices.Add(key, i);
            }

            // The owner's column and row collections are read by the same positions as the data
            // source, so entry i of each must correspond to source entry i.
            columns = _owner.Columns;
            rows = _owner.Rows;

            for (int columnIndex = 0; columnIndex < _dataSource.Columns.Count; columnIndex++)
            {
                DataGridColumn column = columns[columnIndex];
                for (int rowIndex = 0; rowIndex < _dataSource.Rows.Count; rowIndex++)
                {
                    DataGridRow row = rows[rowIndex];
                    var info = new DataGridCellInfo(column, row, this);

                    int index = GetIndex(columnIndex, rowIndex, _columnCount);
                    _cells[index] = new DataGridCellValue(info, _dataSource);
                }
            }
        }

        internal void ClearDataSource()
        {
            if (_dataSource != null)
            {
                _dataSource = null;
                _cells = null;

                _columnCount = 0;
                _rowCount = 0;

                _columnIndices.Clear();
                _rowIndices.Clear();
            }
        }

        internal DataGridCellInfo GetCellInfo(Cell cellPosition)
        {
            // There is no range check: the position must lie within the current column and row
            // counts or the array access throws.
            int index = GetIndex(cellPosition.ColumnIndex, cellPosition.RowIndex, _columnCount);
            return _cells[index].Info;
        }

        internal Cell GetCell(CellDataKey cellKey)
        {
            // Either coordinate comes back as -1 when its key is not in the maps.
            int column = GetColumnIndex(cellKey);
            int row = GetRowIndex(cellKey);
            return new Cell(column, row);
        }

        internal Cell GetCell(DataGridCellInfo cellInfo)
        {
            return GetCell(cellInfo.CellKey);
        }

        internal int GetColumnIndex(CellDataKey cellKey)
        {
            if (_columnIndices.TryGetValue(cellKey.ColumnKey, out var index))
            {
                return index;
            }

            return -1;
        }
        public IEnumerator GetEnumerator()
        {
            if (_cells == null)
            {
                yield break;
            }

            foreach (DataGridCellValue cell in _cells)
            {
                yield return cell;
            }
        }

        internal int GetRowIndex(CellDataKey cellKey)
        {
            if (_rowIndices.TryGetValue(cellKey.RowKey, out var index))
            {
                return index;
            }

            return -1;
        }

        internal void OnContentChanged(DataGridDataSourceContentEventArgs args)
        {
            foreach (DataGridCellValue cell in _cells)
            {
                cell.OnContentChanged(args);
            }
        }

        internal void SetDataSource(IDataGridDataSource dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException(nameof(dataSource));
            }

            // This only resets state when a previous source exists. It must run before the rebuild
            // so the key maps start empty.
            ClearDataSource();
            _dataSource = dataSource;
            UpdateCellContent();

            // Reset is raised because the whole cell set has been replaced, not edited item by
            // item.
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            FireCollectionChanged(args);
        }
    }
}
