/*
 * Wraps another grid data source and republishes its columns and rows ordered or hidden according
 * to the table structure that a page object observer reports. Cell reads and edits, clipboard
 * calls and adding or removing dimensions go straight to the inner source, and its content events
 * are re-raised unchanged. Observer results go through OnPageObjectChanged to HandleAuto or
 * HandleBasedOnData, which call OrderDimensions or UpdateVisibilityButKeepOrdering. Those two
 * methods cache the structure in _oldColumnStructure and _oldRowStructure, rebuild Columns and
 * Rows from the inner source's current lists, and raise StructureChanged. When the inner source's
 * structure changes, the cached structure is applied again to its new lists, so the two inputs
 * stay combined.
 */
using Dratanor.Oak.UI.Controls.DataGridEditor;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.Adapters
{
    /// <summary>
    /// Columns and Rows stay null until a table result has been handled or the inner source reports
    /// a structure change.
    /// </summary>
    public class DataSourceOrderDecorator : IDataGridDataSource
    {
        private readonly IDataGridDataSource _innerDataSource;
        private readonly PageObjectKey       _pageObjectKey;

        private EventSource<IDataGridDataSource, DataGridDataSourceContentEventArgs> _contentChanged;

        /// <summary>
        /// The mode last applied, which lets the Handle methods skip work only when both the
        /// structure and the mode are unchanged.
        /// </summary>
        private DimensionOrder _lastMode;

        private EventListener _listener;

        private PageObjectObserver _observer;

        private DimensionOrder _ordering;
        private EventSource<IDataGridDataSource, EventArgs> _structureChanged;

        /// <summary>
        /// Start empty, so a structure change from the inner source that arrives before any table
        /// result hides every inner column and row.
        /// </summary>
        private ImmutableList<StructureDimensionResult> _oldColumnStructure = ImmutableList<StructureDimensionResult>.Empty;
        private ImmutableList<StructureDimensionResult> _oldRowStructure    = ImmutableList<StructureDimensionResult>.Empty;

        public DataSourceOrderDecorator(PageObjectKey pageObjectKey, IProjectPipeline projectPipeline, IDataGridDataSource innerDataSource, DimensionOrder ordering)
        {
            _innerDataSource = innerDataSource ?? throw new ArgumentNullException(nameof(innerDataSource));
            _ordering        = ordering;

            _listener.SubscribeWeak(_innerDataSource.ContentChanged, OnContentChanged);
            _listener.SubscribeWeak(_innerDataSource.StructureChanged, OnStructureChanged);

            _pageObjectKey = pageObjectKey;
            _observer = new PageObjectObserver(projectPipeline, pageObjectKey, OnPageObjectChanged);

            // Runs the same path as a live observer update so that Columns and Rows can be built
            // before the constructor returns, if a table result is already available.
            _observer.CallbackWithLastResult();
        }

        public ImmutableList<DataGridColumnInfo> Columns { get; private set; }

        public ImmutableList<DataGridRowInfo> Rows { get; private set; }

        public IEvent<IDataGridDataSource, DataGridDataSourceContentEventArgs> ContentChanged => _contentChanged.Get();

        public IEvent<IDataGridDataSource, EventArgs> StructureChanged => _structureChanged.Get();

        /// <summary>
        /// Puts columns in structure order and then appends every inner column the structure lacks,
        /// hidden. Example: structure keys [B, A, B] and inner columns [A, B, C] give [B, A, C
        /// hidden]. A structure key with no inner column is dropped.
        /// </summary>
        private static ImmutableList<DataGridColumnInfo> CreateOrderedColumnDimension(ImmutableList<StructureDimensionResult> structureColumns, ImmutableList<DataGridColumnInfo> dataColumns)
        {
            // Only the first occurrence of each key is kept, so a repeated key cannot add the same
            // column twice.
            var orderedColumns = structureColumns.DistinctBy(x => x.DataKey).ToList();

            ImmutableList<DataGridColumnInfo>.Builder builder = ImmutableList.CreateBuilder<DataGridColumnInfo>();
            foreach (StructureDimensionResult column in orderedColumns)
            {
                DataGridColumnInfo dataColumn = dataColumns.FirstOrDefault(y => y.Key == column.DataKey);
                // FirstOrDefault returns the default value when no inner column has the key, and
                // such keys are skipped.
                if (!dataColumn.Equals(default(DataGridColumnInfo)))
                {
                    builder.Add(dataColumn);
                }
            }

            // The hidden columns keep their place in the grid rather than being removed, and they
            // follow the inner source's order.
            foreach (DataGridColumnInfo dataColumn in dataColumns)
            {
                if (!orderedColumns.Any(x => x.DataKey == dataColumn.Key))
                {
                    builder.Add(dataColumn.WithVisibility(DataDimensionStructureVisibility.Hidden));
                }
            }


            return builder.ToImmutable();
        }

        /// <summary>
        /// Works the same way as the column version, but for rows. For example, structure keys [R2]
        /// and inner rows [R1, R2] give [R2, R1 hidden].
        /// </summary>
        private static ImmutableList<DataGridRowInfo> CreateOrderedRowDimension(ImmutableList<StructureDimensionResult> structureRows, ImmutableList<DataGridRowInfo> dataRows)
        {
            var orderedRows = structureRows.DistinctBy(x => x.DataKey).ToList();

            ImmutableList<DataGridRowInfo>.Builder builder = ImmutableList.CreateBuilder<DataGridRowInfo>();
            foreach (StructureDimensionResult row in orderedRows)
            {
                DataGridRowInfo dataRow = dataRows.FirstOrDefault(y => y.Key == row.DataKey);
                if (!dataRow.Equals(default(DataGridRowInfo)))
                {
                    builder.Add(dataRow);
                }
            }

            foreach (DataGridRowInfo dataRow in dataRows)
            {
                if (!orderedRows.Any(x => x.DataKey == dataRow.Key))
                {
                    builder.Add(dataRow.WithVisibility(DataDimensionStructureVisibility.Hidden));
                }
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// Returns without rebuilding or raising StructureChanged when the column and row data
        /// match the cached structure and Auto was the last mode applied.
        /// </summary>
        private void HandleAuto(Core.Tables.Structure.Snapshot structure)
        {
            // Mode is part of the check because after SetOrdering the same structure still has to
            // be laid out again.
            if (_oldColumnStructure.IsSequenceDataEqual(structure.Columns) &&
                _oldRowStructure.IsSequenceDataEqual(structure.Rows) &&
                _lastMode == DimensionOrder.Auto)
            {
                return;
            }

            _lastMode = DimensionOrder.Auto;
            OrderDimensions(structure.Columns.ToImmutableList(), structure.Rows.ToImmutableList());
        }

        /// <summary>
        /// Skips work under the same rule as HandleAuto, but for BaseOnData.
        /// </summary>
        private void HandleBasedOnData(Core.Tables.Structure.Snapshot structure)
        {
            if (_oldColumnStructure.IsSequenceDataEqual(structure.Columns) &&
                _oldRowStructure.IsSequenceDataEqual(structure.Rows) &&
                _lastMode == DimensionOrder.BaseOnData)
            {
                return;
            }

            _lastMode = DimensionOrder.BaseOnData;
            UpdateVisibilityButKeepOrdering(structure.Columns.ToImmutableList(), structure.Rows.ToImmutableList());
        }

        private void OnContentChanged(IDataGridDataSource sender, DataGridDataSourceContentEventArgs args)
        {
            _contentChanged.Raise(this, args);
        }

        /// <summary>
        /// Results that are empty or are not table results are ignored, and Columns and Rows keep
        /// their last values.
        /// </summary>
        private void OnPageObjectChanged(Maybe<IPageObjectResult> result)
        {
            if (!result.HasValue)
            {
                return;
            }

            if (!(result.Value is TableObjectResult tor))
            {
                return;
            }

            // An ordering other than Auto or BaseOnData leaves Columns and Rows unchanged.
            switch (_ordering)
            {
                case DimensionOrder.Auto:
                    HandleAuto(tor.Structure);
                    break;
                case DimensionOrder.BaseOnData:
                    HandleBasedOnData(tor.Structure);
                    break;
            }
        }

        /// <summary>
        /// Reapplies the cached structure to the inner source's new columns and rows. This runs
        /// without the equality check, because here the inner lists changed, not the structure.
        /// </summary>
        private void OnStructureChanged(IDataGridDataSource sender, EventArgs args)
        {
            switch (_ordering)
            {
                case DimensionOrder.Auto:
                    _lastMode = DimensionOrder.Auto;
                    OrderDimensions(_oldColumnStructure, _oldRowStructure);
                    break;
                case DimensionOrder.BaseOnData:
                    _lastMode = DimensionOrder.BaseOnData;
                    UpdateVisibilityButKeepOrdering(_oldColumnStructure, _oldRowStructure);
                    break;
            }
        }

        /// <summary>
        /// The structure is cached first so that later inner structure changes and equality checks
        /// compare against what was actually applied.
        /// </summary>
        private void OrderDimensions(ImmutableList<StructureDimensionResult> columns, ImmutableList<StructureDimensionResult> rows)
        {
            _oldColumnStructure = columns;
            _oldRowStructure    = rows;

            Columns = CreateOrderedColumnDimension(columns, _innerDataSource.Columns);
            Rows    = CreateOrderedRowDimension(rows, _innerDataSource.Rows);

            _structureChanged.Raise(this, EventArgs.Empty);
        }

        public void AddColumns(int count)
        {
            _innerDataSource.AddColumns(count);
        }

        public void AddRows(int count)
        {
            _innerDataSource.AddRows(count);
        }

        public bool CanParseClipboardDataToContent()
        {
            return _innerDataSource.CanParseClipboardDataToContent();
        }

        public void ClearCellContent(ImmutableArray<CellDataKey> cellDataKeys)
        {
            _innerDataSource.ClearCellContent(cellDataKeys);
        }

        /// <summary>
        /// Disposing the decorator also disposes the inner source when it is disposable, so the
        /// inner source must not be used again afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_innerDataSource is IDisposable disposable)
            {
                disposable.Dispose();
            }

            _observer.Dispose();
        }

        public ITextContent GetCellContent(CellDataKey key)
        {
            return _innerDataSource.GetCellContent(key);
        }

        public DataGridCellType GetCellType(CellDataKey key)
        {
            return _innerDataSource.GetCellType(key);
        }

        public Maybe<ITextContent[,]> GetClipboardContent()
        {
            return _innerDataSource.GetClipboardContent();
        }

        public void RemoveColumn(DataDimensionKey dimensionKey)
        {
            _innerDataSource.RemoveColumn(dimensionKey);
        }

        public void RemoveRow(DataDimensionKey dimensionKey)
        {
            _innerDataSource.RemoveRow(dimensionKey);
        }

        public void SetCellContent(CellDataKey key, ITextContent value)
        {
            _innerDataSource.SetCellContent(key, value);
        }

        public void SetCellContent(ImmutableArray<CellDataKey> keys, ITextContent value)
        {
            _innerDataSource.SetCellContent(keys, value);
        }

        public void SetCellContent(ImmutableDictionary<CellDataKey, ITextContent> keyValuePairs)
        {
            _innerDataSource.SetCellContent(keyValuePairs);
        }

        public void SetClipboardData(CellDataKey[,] keys, IEnumerable<ClipboardFormat> formats)
        {
            _innerDataSource.SetClipboardData(keys, formats);
        }

        /// <summary>
        /// Setting the current order again does nothing. A new order replays the observer's last
        /// result, and the changed mode stops the Handle methods from returning early.
        /// </summary>
        public void SetOrdering(DimensionOrder order)
        {
            if (_ordering == order)
            {
                return;
            }

            _ordering = order;
            _observer.CallbackWithLastResult();
        }

        /// <summary>
        /// Keeps the inner source's column order and only hides the columns whose key the structure
        /// lacks. Example: inner [A, B, C] with structure [B] gives [A hidden, B, C hidden].
        /// </summary>
        private ImmutableList<DataGridColumnInfo> UpdateVisibilityColumns(ImmutableList<StructureDimensionResult> structureColumns,
            ImmutableList<DataGridColumnInfo> dataColumns)
        {
            ImmutableList<DataGridColumnInfo>.Builder builder = ImmutableList.CreateBuilder<DataGridColumnInfo>();
            foreach (DataGridColumnInfo dataColumn in dataColumns)
            {
                if (structureColumns.Any(x => x.DataKey == dataColumn.Key))
                {
                    builder.Add(dataColumn);
                }
                else
                {
                    builder.Add(dataColumn.WithVisibility(DataDimensionStructureVisibility.Hidden));
                }
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// Works the same way for rows: inner order is kept, and rows missing from the structure
        /// are hidden.
        /// </summary>
        private ImmutableList<DataGridRowInfo> UpdateVisibilityRows(ImmutableList<StructureDimensionResult> structureRows,
            ImmutableList<DataGridRowInfo> dataRows)
        {
            ImmutableList<DataGridRowInfo>.Builder builder = ImmutableList.CreateBuilder<DataGridRowInfo>();
            foreach (DataGridRowInfo datarow in dataRows)
            {
                if (structureRows.Any(x => x.DataKey == datarow.Key))
                {
                    builder.Add(datarow);
                }
                else
                {
                    builder.Add(datarow.WithVisibility(DataDimensionStructureVisibility.Hidden));
                }
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// Caches the structure just as OrderDimensions does, so a later inner structure change
        /// keeps BaseOnData visibility without reordering.
        /// </summary>
        private void UpdateVisibilityButKeepOrdering(ImmutableList<StructureDimensionResult> columns, ImmutableList<StructureDimensionResult> rows)
        {
            _oldColumnStructure = columns;
            _oldRowStructure    = rows;

            Columns = UpdateVisibilityColumns(columns, _innerDataSource.Columns);
            Rows    = UpdateVisibilityRows(rows, _innerDataSource.Rows);

            _structureChanged.Raise(this, EventArgs.Empty);
        }
    }
}
