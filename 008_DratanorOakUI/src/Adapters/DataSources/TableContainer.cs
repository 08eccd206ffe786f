/*
 * Presents a table page object as a grid-editor data source: rows and columns come from the table
 * structure, and cell contents come from the data service's data. The constructor captures the
 * structure's columns and rows once, so a grid index always refers to the same entry in these
 * fixed arrays. No edit changes this instance. Each edit builds a new data, editor-data or
 * dimension command and runs it through the command container. Many edits set _expectedChange
 * while their command runs and clear it afterwards. During that time, a DetectChanges call that
 * receives this container returns the stored pair instead of comparing contents.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.Controls.DataGridEditor;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using static Dratanor.Oak.Core.Tables.Structure;
using Dratanor.Data.Helpers;

namespace Dratanor.Oak.UI.Adapters.DataSources
{
    /// <summary>
    /// Holds no mutable table state apart from _expectedChange. A later structure or data change is
    /// seen by comparing this instance with a newer one in DetectChanges.
    /// </summary>
    public class TableContainer : IDataSourceContainer
    {
        #region Fields

        /// <summary>
        /// Column entries in structure order; a grid column index is a position in this array.
        /// </summary>
        private readonly ImmutableArray<StructureDimensionResult> _columns;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectKey _pageObjectKey;
        private readonly ImmutableArray<StructureDimensionResult> _rows;
        private readonly Snapshot _structure;
        /// <summary>
        /// Null when no edit is running. Otherwise it holds the (structureChanged, dataChanged)
        /// pair that DetectChanges reports for this container.
        /// </summary>
        private (bool structureChanged, bool dataChanged)? _expectedChange;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Null arguments throw ArgumentNullException before any field is assigned.
        /// </summary>
        public TableContainer(IStatefulCommandHandlerContainer commands, TableObjectResult tableObjectResult)
        {
            if (commands == null)
            {
                throw new ArgumentNullException(nameof(commands));
            }

            if (tableObjectResult == null)
            {
                throw new ArgumentNullException(nameof(tableObjectResult));
            }

            _commands = commands;
            _structure = tableObjectResult.Structure;
            _pageObjectKey = tableObjectResult.PageObject.Key;

            // Data that does not implement IReadableData makes construction fail with an
            // ArgumentException that carries no message.
            if (!(tableObjectResult.DataService.Data is IReadableData readableData))
            {
                throw new ArgumentException();
            }

            ReadableData = readableData;
            DataService = tableObjectResult.DataService;

            // Takes the structure's AllColumns and AllRows, so dimensions that are not structured
            // are included and are still addressable by index.
            _columns = _structure.AllColumns.ToImmutableArray();
            _rows = _structure.AllRows.ToImmutableArray();
        }

        #endregion Constructors

        #region Properties

        public int ColumnCount => _columns.Length;
        public IDataService DataService { get; }
        public IReadableData ReadableData { get; }
        public int RowCount => _rows.Length;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Hidden and Unstructured both become Hidden. Structured, and any other value through the
        /// default branch, become Visible, so this never returns Undefined.
        /// </summary>
        private DataDimensionStructureVisibility ConvertVisibility(DimensionVisibility visibility)
        {
            switch (visibility)
            {
                case DimensionVisibility.Hidden:
                case DimensionVisibility.Unstructured:
                    return DataDimensionStructureVisibility.Hidden;

                case DimensionVisibility.Structured:
                default:
                    return DataDimensionStructureVisibility.Visible;
            }
        }

        /// <summary>
        /// A cell key pairs the column's data key with the row's data key. An index outside either
        /// array throws.
        /// </summary>
        private CellDataKey GetKey(int columnIndex, int rowIndex)
        {
            DataDimensionKey dataDimensionKey1 = _columns[columnIndex].DataKey;
            DataDimensionKey dataDimensionKey2 = _rows[rowIndex].DataKey;
            CellDataKey cellDataKey = new CellDataKey(dataDimensionKey1, dataDimensionKey2);
            return cellDataKey;
        }

        /// <summary>
        /// The readable data must also implement IWritableData. Each SetCell returns a new writable
        /// value, which feeds the next iteration, and the whole result replaces the service's data
        /// in one command.
        /// </summary>
        private void SetCellContent(ImmutableDictionary<CellDataKey, Text> values)
        {
            IData data = ReadableData;

            if (!(data is IWritableData writableData))
            {
                throw new InvalidOperationException("Data must be writable");
            }

            foreach (KeyValuePair<CellDataKey, Text> value in values)
            {
                // Reads the existing cell so that its InteriorStyle is kept and only the content
                // changes.
                ContentCell cell = ReadableData.GetCell(value.Key);
                writableData = writableData.SetCell(value.Key, new ContentCell(value.Value, cell.InteriorStyle));
            }

            // Declares a data-only change while the command runs, then resets the field.
            _expectedChange = (false, true);
            _commands.Bake(new SetDataServiceDataCommand(DataService.Key, (IData)writableData)).Execute();
            _expectedChange = null;
        }

        /// <summary>
        /// Clears every listed cell in turn, using the same writable-data chain as SetCellContent.
        /// The result is submitted as a single data replacement flagged as data-only.
        /// </summary>
        public void ClearCell(ImmutableArray<(int columnIndex, int rowIndex)> cells)
        {
            IData data = ReadableData;

            if (!(data is IWritableData writableData))
            {
                throw new InvalidOperationException("Data must be writable");
            }

            ImmutableArray<CellDataKey> keys = cells.Select(x => GetKey(x.columnIndex, x.rowIndex)).ToImmutableArray();

            foreach (CellDataKey key in keys)
            {
                writableData = writableData.ClearCell(key);
            }

            _expectedChange = (false, true);
            _commands.Bake(new SetDataServiceDataCommand(DataService.Key, (IData)writableData)).Execute();
            _expectedChange = null;
        }

        /// <summary>
        /// Compares this container, taken as the earlier state, with the container passed in. Any
        /// other container type counts as a change to both structure and data.
        /// </summary>
        public (bool structureChanged, bool dataChanged) DetectChanges(IDataSourceContainer container)
        {
            if (!(container is TableContainer tableContainer))
            {
                return (true, true);
            }

            // A container that is in the middle of its own edit reports its declared change
            // without any comparison.
            if (tableContainer._expectedChange is { } change)
            {
                return change;
            }

            // Compares the column and row sequences as data. Otherwise the cell data decides only
            // the data flag.
            bool structureChanged = !tableContainer._columns.IsSequenceDataEqual(_columns) || !tableContainer._rows.IsSequenceDataEqual(_rows);
            bool dataChanged = !tableContainer.ReadableData.IsDataEqual(ReadableData);

            return (structureChanged, dataChanged);
        }

        public DataGridCellInfo GetCellContent(int columnIndex, int rowIndex)
        {
            CellDataKey key = GetKey(columnIndex, rowIndex);
            Text text = ReadableData.GetCell(key).Content;

            DataGridCellType type = DataGridCellType.Default;
            // A cell is marked Edited only when the data supports IEditableData and reports that
            // key as edited.
            if (ReadableData is IEditableData editableData && editableData.IsCellEdited(key))
            {
                type = DataGridCellType.Edited;
            }

            return new DataGridCellInfo(text, type);
        }

        public DataGridColumnInfo GetColumn(int index)
        {
            StructureDimensionResult dimension = _columns[index];
            // The name helper takes a one-based number, so a dimension Index of 0 is passed as 1.
            string name = ExcelHelper.GetA1StyleColumnName(dimension.Index + 1);

            DataDimensionStructureVisibility structureVisibility = ConvertVisibility(dimension.Visibility);

            // Only visible columns allow a visibility edit. canEditSize is true for every column,
            // because ConvertVisibility never yields Undefined.
            bool canEditVisibility = structureVisibility == DataDimensionStructureVisibility.Visible;
            bool canEditSize = structureVisibility != DataDimensionStructureVisibility.Undefined;
            DataGridDimensionType kind = DataGridDimensionType.Embedded;

            IReadableData data = ReadableData;

            // Columns whose data comes from an external origin are marked External. The flag
            // passed after the constant true is then false.
            if (data.GetColumnDataOrigin(dimension.DataKey) == DataOrigin.External)
            {
                kind = DataGridDimensionType.External;
            }

            // ReSharper disable once UseObjectOrCollectionInitializer
            DataGridColumnInfo info = new DataGridColumnInfo(dimension.DataKey, name, kind, structureVisibility, true, kind == DataGridDimensionType.Embedded, canEditVisibility, canEditSize);

            return info;
        }

        public double GetColumnWidth(int columnIndex)
        {
            // Falls back to a width of 72 when the editor data holds none for the column.
            return DataService.EditorData.GetColumnWidth(_columns[columnIndex].DataKey) ?? 72d;
        }

        public double GetRowHeight(int rowIndex)
        {
            // Falls back to a height of 20 when the editor data holds none for the row.
            return DataService.EditorData.GetRowHeight(_rows[rowIndex].DataKey) ?? 20d;
        }

        /// <summary>
        /// Builds row info by the same rules as GetColumn, using row names and row data origins.
        /// </summary>
        public DataGridRowInfo GetRow(int index)
        {
            StructureDimensionResult dimension = _rows[index];
            string name = ExcelHelper.GetA1StyleRowName(dimension.Index + 1);

            DataDimensionStructureVisibility structureVisibility = ConvertVisibility(dimension.Visibility);

            bool canEditVisibility = structureVisibility == DataDimensionStructureVisibility.Visible;
            bool canEditSize = structureVisibility != DataDimensionStructureVisibility.Undefined;
            DataGridDimensionType kind = DataGridDimensionType.Embedded;

            IReadableData data = ReadableData;

            if (data.GetRowDataOrigin(dimension.DataKey) == DataOrigin.External)
            {
                kind = DataGridDimensionType.External;
            }

            // ReSharper disable once UseObjectOrCollectionInitializer
            DataGridRowInfo info = new DataGridRowInfo(dimension.DataKey, name, kind, structureVisibility, true, kind == DataGridDimensionType.Embedded, canEditVisibility, canEditSize);

            return info;
        }

        public void HideColumns(ImmutableArray<int> indices)
        {
            _expectedChange = (true, false);

            // Drops indices at or beyond ColumnCount and keeps only columns that are currently
            // Structured. The query is lazy and runs in both the guard and the command.
            var matching = indices
                           .Where(i => i < ColumnCount)
                           .Select(i => _columns[i])
                           .Where(s => s.Visibility == DimensionVisibility.Structured);

            // If the columns already not structured, together with those to be hidden, make up
            // every column, nothing is sent. For example, with 3 columns of which 1 is hidden,
            // asking to hide the other 2 gives 1 + 2 = 3 and returns.
            if (_columns.Where(s => s.Visibility != DimensionVisibility.Structured).Union(matching).Count() == _columns.Length)
            {
                // Can't hide all columns
                _expectedChange = null;
                return;
            }

            _commands.Bake(new HideDimensionsCommand(_pageObjectKey, DimensionDirection.Column, matching.Select(x => x.StructureKey).ToImmutableHashSet())).Execute();

            _expectedChange = null;
        }

        public void HideRows(ImmutableArray<int> indices)
        {
            _expectedChange = (true, false);

            var matching = indices
                           .Where(i => i < RowCount)
                           .Select(i => _rows[i])
                           .Where(s => s.Visibility == DimensionVisibility.Structured);

            // Same guard as for columns: the request is refused when it would leave no structured
            // row.
            if (_rows.Where(s => s.Visibility != DimensionVisibility.Structured).Union(matching).Count() == _rows.Length)
            {
                // Can't hide all rows
                _expectedChange = null;
                return;
            }

            _commands.Bake(new HideDimensionsCommand(_pageObjectKey, DimensionDirection.Row, matching.Select(x => x.StructureKey).ToImmutableHashSet())).Execute();

            _expectedChange = null;
        }

        public void InsertColumns(ImmutableArray<int> indecies)
        {
            ImmutableArray<StructureDimensionKey> structureKeys;
            Ordering ordering;

            // This branch is taken when every index is at or past the end, which includes an empty
            // array. With 5 columns and indices [5, 6], the last column's key is passed twice with
            // Descending ordering.
            if (indecies.All(i => i >= ColumnCount))
            {
                // Appending past the end is declared as a structure-only change.
                _expectedChange = (true, false);
                structureKeys = indecies.Select(i => _columns.Last().StructureKey).ToImmutableArray();
                ordering = Ordering.Descending;
            }
            else
            {
                // Inserting at existing positions is declared as a change to both structure and
                // data. Each index picks the column currently at that position, with Ascending
                // ordering.
                _expectedChange = (true, true);
                structureKeys = indecies.Select(i => _columns[i].StructureKey).ToImmutableArray();
                ordering = Ordering.Ascending;
            }

            InsertDimensionsCommand command = new InsertDimensionsCommand(structureKeys, _pageObjectKey, ordering, DimensionDirection.Column);
            _commands.Bake(command).Execute();

            _expectedChange = null;
        }

        public void InsertRows(ImmutableArray<int> indecies)
        {
            ImmutableArray<StructureDimensionKey> structureKeys;
            Ordering ordering;

            // Mirrors InsertColumns: the last row's key is used when every index is at or past
            // RowCount.
            if (indecies.All(i => i >= RowCount))
            {
                _expectedChange = (true, false);
                structureKeys = indecies.Select(i => _rows.Last().StructureKey).ToImmutableArray();
                ordering = Ordering.Descending;
            }
            else
            {
                // Indices inside the table use the key of the row at that position and are flagged
                // as changing both structure and data.
                _expectedChange = (true, true);
                structureKeys = indecies.Select(i => _rows[i].StructureKey).ToImmutableArray();
                ordering = Ordering.Ascending;
            }

            InsertDimensionsCommand command = new InsertDimensionsCommand(structureKeys, _pageObjectKey, ordering, DimensionDirection.Row);
            _commands.Bake(command).Execute();

            _expectedChange = null;
        }

        public void RemoveColumns(ImmutableArray<int> indecies)
        {
            IReadableData data = ReadableData;

            // Only columns whose data origin is Internal are deleted; columns of any other origin
            // are skipped. No expected change is set, so DetectChanges compares contents here.
            var keys = indecies.Select(i => _columns[i])
                               .Where(x => data.GetColumnDataOrigin(x.DataKey) == DataOrigin.Internal)
                               .Select(x => x.StructureKey)
                               .ToImmutableArray();

            // When every selected column is skipped, or no index was given, no command is sent.
            if (keys.IsEmpty)
            {
                // No changes to make
                return;
            }

            DeleteDimensionsCommand command = new DeleteDimensionsCommand(keys, _pageObjectKey, DimensionDirection.Column);
            _commands.Bake(command).Execute();
        }

        public void RemoveRows(ImmutableArray<int> indecies)
        {
            IReadableData data = ReadableData;

            // Rows of any origin other than Internal are skipped in the same way as columns.
            var keys = indecies.Select(i => _rows[i])
                               .Where(x => data.GetRowDataOrigin(x.DataKey) == DataOrigin.Internal)
                               .Select(x => x.StructureKey)
                               .ToImmutableArray();

            if (keys.IsEmpty)
            {
                // No changes to make
                return;
            } 

            DeleteDimensionsCommand command = new DeleteDimensionsCommand(keys, _pageObjectKey, DimensionDirection.Row);
            _commands.Bake(command).Execute();
        }

        public void SetCellContent(ImmutableArray<(int columnIndex, int rowIndex)> cells, Text value)
        {
            // Writes the same text to every listed cell through the shared private SetCellContent.
            ImmutableDictionary<CellDataKey, Text> keys = cells.ToImmutableDictionary(x => GetKey(x.columnIndex, x.rowIndex), _ => value);
            SetCellContent(keys);
        }

        public void SetCellContent(ImmutableDictionary<(int columnIndex, int rowIndex), Text> values)
        {
            // Turns grid coordinates into cell keys and keeps each coordinate's own text.
            ImmutableDictionary<CellDataKey, Text> keys = values.ToImmutableDictionary(x => GetKey(x.Key.columnIndex, x.Key.rowIndex), x => x.Value);
            SetCellContent(keys);
        }

        public void SetCellContent(int columnIndex, int rowIndex, Text value)
        {
            CellDataKey key = GetKey(columnIndex, rowIndex);
            // A single cell still goes through the dictionary path, so it is written with one data
            // command.
            SetCellContent(ImmutableDictionary.CreateRange(new[] { new KeyValuePair<CellDataKey, Text>(key, value) }));
        }

        public void SetColumnWidth(int columnIndex, double width)
        {
            // Width is stored in the data service's editor data, not in the cell data, and is
            // keyed by the column's data key.
            DataServiceEditorData editorData = DataService.EditorData.SetColumnWidth(_columns[columnIndex].DataKey, width);
            _commands.Bake(new SetDataServiceEditorDataCommand(DataService.Key, editorData)).Execute();
        }

        public void SetRowHeight(int rowIndex, double height)
        {
            // Height is stored in the editor data under the row's data key, and no expected change
            // is declared.
            DataServiceEditorData editorData = DataService.EditorData.SetRowHeight(_rows[rowIndex].DataKey, height);
            _commands.Bake(new SetDataServiceEditorDataCommand(DataService.Key, editorData)).Execute();
        }

        public void UnhideColumns(ImmutableArray<int> indices)
        {
            _expectedChange = (true, false);

            // Only columns that are not Structured (Hidden or Unstructured) are passed on. Indices
            // at or past ColumnCount are dropped.
            var matching = indices
                           .Where(i => i < ColumnCount)
                           .Select(i => _columns[i])
                           .Where(s => s.Visibility != DimensionVisibility.Structured);

            // The command is sent even when no column matched, in which case its key set is empty.
            UnhideDimensionsCommand command = new UnhideDimensionsCommand(_pageObjectKey, DimensionDirection.Column, matching.Select(x => x.StructureKey).ToImmutableHashSet());
            _commands.Bake(command).Execute();

            _expectedChange = null;
        }

        public void UnhideRows(ImmutableArray<int> indices)
        {
            _expectedChange = (true, false);

            // Same selection as UnhideColumns, applied to rows, and the change is declared as
            // structure-only.
            var matching = indices
                           .Where(i => i < RowCount)
                           .Select(i => _rows[i])
                           .Where(s => s.Visibility != DimensionVisibility.Structured);

            UnhideDimensionsCommand command = new UnhideDimensionsCommand(_pageObjectKey, DimensionDirection.Row, matching.Select(x => x.StructureKey).ToImmutableHashSet());
            _commands.Bake(command).Execute();

            _expectedChange = null;
        }

        #endregion Methods
    }
}
