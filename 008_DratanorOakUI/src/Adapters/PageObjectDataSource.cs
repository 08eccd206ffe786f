/*
 * Shows one page object's data service in the grid. A PageObjectObserver on the project pipeline
 * calls OnPageObjectChanged, which stores the service and its readable data. It then either
 * rebuilds Columns and Rows or raises only a content change. Reads such as cell content and cell
 * type answer from that stored data. Each edit builds one IWritableData by folding every change
 * over the current data, or builds a delete command, and runs it through the baked command
 * container. Edits never touch _data, Columns or Rows themselves; those change only when the
 * observer reports a new result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.Controls.DataGridEditor;

namespace Dratanor.Oak.UI.Adapters
{
    /// <summary>
    /// The cells of a chart's or table's data service as the data grid shows them, in the data's own
    /// order (columns A, B, …; rows 1, 2, …), followed through the project pipeline. Edits go back
    /// through the commands that set a data service's data and delete its rows and columns, each
    /// call one step in the history; the clipboard is read through the clipboard data service.
    /// </summary>
    public sealed class PageObjectDataSource : IDataGridDataSource, IDisposable
    {
        private readonly IClipboardDataService _clipboardDataService;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectObserver _observer;

        private EventSource<IDataGridDataSource, DataGridDataSourceContentEventArgs> _contentChanged;
        /// <summary>
        /// _data is the readable view of _dataService.Data. Both are null until the observer
        /// reports a data-driven page object, and the edit methods need both to be set.
        /// </summary>
        private IReadableData _data;
        private IDataService _dataService;
        private EventSource<IDataGridDataSource, EventArgs> _structureChanged;

        public PageObjectDataSource(PageObjectKey pageObjectKey, IProjectPipeline projectPipeline,
            IStatefulCommandHandlerContainer commands, IClipboardDataService clipboardDataService)
        {
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _clipboardDataService = clipboardDataService ?? throw new ArgumentNullException(nameof(clipboardDataService));
            _observer = new PageObjectObserver(projectPipeline, pageObjectKey, OnPageObjectChanged);
            // Runs OnPageObjectChanged at once with the pipeline's latest result, so Columns and
            // Rows are already current when the grid first reads them.
            _observer.CallbackWithLastResult();
        }

        public ImmutableList<DataGridColumnInfo> Columns { get; private set; } = ImmutableList<DataGridColumnInfo>.Empty;

        public IEvent<IDataGridDataSource, DataGridDataSourceContentEventArgs> ContentChanged => _contentChanged.Get();

        public ImmutableList<DataGridRowInfo> Rows { get; private set; } = ImmutableList<DataGridRowInfo>.Empty;

        public IEvent<IDataGridDataSource, EventArgs> StructureChanged => _structureChanged.Get();

        /// <summary>
        /// No command adds blank rows or columns to a data service.
        /// </summary>
        public void AddColumns(int count) => throw new NotSupportedException("No command adds columns to a data service.");

        /// <inheritdoc cref="AddColumns"/>
        public void AddRows(int count) => throw new NotSupportedException("No command adds rows to a data service.");

        public bool CanParseClipboardDataToContent() => _clipboardDataService.CanParseClipboardDataToTextContent();

        /// <summary>
        /// Folds each key through ClearCell, starting from the current data, so all cleared cells
        /// go out in one SetDataServiceDataCommand; an empty array still sends the data unchanged.
        /// </summary>
        public void ClearCellContent(ImmutableArray<CellDataKey> cellDataKeys) =>
            SetData(cellDataKeys.Aggregate(Writable(), (data, key) => data.ClearCell(key)));

        public void Dispose() => _observer.Dispose();

        /// <summary>
        /// With no data, or a key without a cell, the grid gets empty text instead of null.
        /// </summary>
        public ITextContent GetCellContent(CellDataKey key) => _data?.GetCell(key)?.Content ?? Text.Empty;

        /// <summary>
        /// A cell changed over its source's value is edited; one in a column or row read from an
        /// outside source is external.
        /// </summary>
        public DataGridCellType GetCellType(CellDataKey key)
        {
            // Edited is checked first, so an edited cell inside an external column reports Edited.
            // Only data that implements IEditableData can report edits.
            if (_data is IEditableData editable && editable.IsCellEdited(key))
            {
                return DataGridCellType.Edited;
            }

            // With no data at all, every cell is Default.
            return _data != null && (IsExternal(_data.GetColumnDataOrigin(key.ColumnKey)) || IsExternal(_data.GetRowDataOrigin(key.RowKey)))
                ? DataGridCellType.External
                : DataGridCellType.Default;
        }

        public Maybe<ITextContent[,]> GetClipboardContent()
        {
            // Waits synchronously for the asynchronous parse, which reads the clipboard using the
            // current culture; a parse with no value gives an empty Maybe.
            var content = _clipboardDataService.ParseClipboardDataToTextContentAsync(CultureInfo.CurrentCulture).GetAwaiter().GetResult();
            return content.HasValue ? content.Value : Maybe<ITextContent[,]>.Empty;
        }

        /// <summary>
        /// Each removal bakes and runs its own delete command with a one-key array; _dataService
        /// must be set.
        /// </summary>
        public void RemoveColumn(DataDimensionKey dimensionKey) =>
            _commands.Bake(new DeleteDataColumnsCommand(_dataService.Key, ImmutableArray.Create(dimensionKey))).Execute();

        public void RemoveRow(DataDimensionKey dimensionKey) =>
            _commands.Bake(new DeleteDataRowsCommand(_dataService.Key, ImmutableArray.Create(dimensionKey))).Execute();

        public void SetCellContent(CellDataKey key, ITextContent value) =>
            SetCellContent(ImmutableDictionary<CellDataKey, ITextContent>.Empty.Add(key, value));

        /// <summary>
        /// Distinct drops repeated keys, which ToImmutableDictionary would otherwise reject as
        /// duplicates.
        /// </summary>
        public void SetCellContent(ImmutableArray<CellDataKey> keys, ITextContent value) =>
            SetCellContent(keys.Distinct().ToImmutableDictionary(x => x, _ => value));

        /// <summary>
        /// Each cell keeps its interior style; all of them are set in one step.
        /// </summary>
        public void SetCellContent(ImmutableDictionary<CellDataKey, ITextContent> keyValuePairs) =>
            SetData(keyValuePairs.Aggregate(Writable(), (data, x) =>
                data.SetCell(x.Key, new ContentCell(ToText(x.Value), _data.GetCell(x.Key)?.InteriorStyle ?? InteriorStyle.Empty))));

        /// <summary>
        /// Nothing puts a data service's cells on the clipboard.
        /// </summary>
        public void SetClipboardData(CellDataKey[,] keys, IEnumerable<ClipboardFormat> formats) =>
            throw new NotSupportedException("No service puts data service cells on the clipboard.");

        /// <summary>
        /// HasFlag counts an origin as external when it carries External alongside other flags.
        /// </summary>
        private static bool IsExternal(DataOrigin origin) => origin.HasFlag(DataOrigin.External);

        /// <summary>
        /// A Text value is kept as it is; any other content is flattened to plain text and loses
        /// its formatting.
        /// </summary>
        private static Text ToText(ITextContent content) => content as Text ?? Text.FromString(content?.ToPlainText());

        private DataGridDimensionType DimensionType(DataOrigin origin) =>
            IsExternal(origin) ? DataGridDimensionType.External : DataGridDimensionType.Embedded;

        /// <summary>
        /// A new data service, or other columns or rows, change the structure; other data changes
        /// the content.
        /// </summary>
        private void OnPageObjectChanged(Maybe<IPageObjectResult> result)
        {
            // previous keeps the old data so the check below can tell whether only the content
            // changed.
            var previous = _data;
            // A missing result, or one that is not data-driven, leaves _dataService null and falls
            // into the empty-grid branch.
            _dataService = result.HasValue ? (result.Value as IDataDrivenPageObjectResult)?.DataService : null;
            _data = _dataService?.Data as IReadableData;
            if (_data == null)
            {
                Columns = ImmutableList<DataGridColumnInfo>.Empty;
                Rows = ImmutableList<DataGridRowInfo>.Empty;
                _structureChanged.Raise(this, EventArgs.Empty);
                return;
            }

            // The structure is kept when the column keys and row keys match in the same order. For
            // example, old columns [a, b] and new [a, b] raise only ContentChanged with All, while
            // new [b, a] rebuilds both lists. With no previous data, the lists are always rebuilt.
            if (previous != null && previous.Columns.Select(x => x.Key).SequenceEqual(_data.Columns.Select(x => x.Key)) &&
                previous.Rows.Select(x => x.Key).SequenceEqual(_data.Rows.Select(x => x.Key)))
            {
                _contentChanged.Raise(this, DataGridDataSourceContentEventArgs.All);
                return;
            }

            // Names come from position, not from the key: the third column (i = 2) is named by
            // GetA1StyleColumnName(3), which is C in A1 style.
            Columns = _data.Columns.Select((x, i) => new DataGridColumnInfo(x.Key, ExcelHelper.GetA1StyleColumnName(i + 1),
                DimensionType(_data.GetColumnDataOrigin(x.Key)), DataDimensionStructureVisibility.Visible)).ToImmutableList();
            Rows = _data.Rows.Select((x, i) =>
            {
                var dimensionType = DimensionType(_data.GetRowDataOrigin(x.Key));
                // Rows can be selected and have their content edited, but their visibility and
                // size cannot be changed from the grid.
                return new DataGridRowInfo(x.Key, ExcelHelper.GetA1StyleRowName(i + 1), dimensionType, DataDimensionStructureVisibility.Visible,
                    isSelectable: true, canEditContent: true, canEditVisibility: false, canEditSize: false);
            }).ToImmutableList();
            // Raised only after both lists are replaced, so handlers read the new Columns and
            // Rows.
            _structureChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Expects a data service to be present, since the command is keyed by _dataService.Key.
        /// </summary>
        private void SetData(IWritableData data) =>
            _commands.Bake(new SetDataServiceDataCommand(_dataService.Key, data)).Execute();

        /// <summary>
        /// Readable data that is not writable makes every cell edit throw here, before any command
        /// is baked.
        /// </summary>
        private IWritableData Writable() =>
            _data as IWritableData ?? throw new InvalidOperationException("The data service's data cannot be written.");
    }
}
