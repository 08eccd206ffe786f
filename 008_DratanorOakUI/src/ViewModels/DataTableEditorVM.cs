namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using System.Collections.Immutable;
    using Dratanor.Data.Infrastructure;
    using Dratanor.Input;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.IO;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Selection;
    using Dratanor.Oak.Core.Resources;
    using Dratanor.Oak.Core.Theming;
    using Dratanor.Oak.UI.Adapters;
    using Dratanor.Oak.UI.Controls;

    /// <summary>
    /// The data sheet editor of one chart or table: the cells of its data service as the data grid
    /// shows and edits them (<see cref="PageObjectDataSource"/>; a table's rows and columns in its
    /// structure's order where the order decorator is asked for), and the cells selected in it.
    /// Edits go through the window's commands. The fonts, colours and hotkeys are what the editor's
    /// text formatting uses.
    /// </summary>
    public class DataTableEditorVM : ViewModelBase, IViewable, IDisposable
    {
        private readonly PageObjectDataSource _source;
        private ImmutableArray<CellDataKey> _selectedCells;

        public DataTableEditorVM(IUIManager uiManager, IClipboardDataService clipboardDataService, IFontRepository fontRepository,
            IHotkeyListener hotkeyListener, PageObjectKey pageObjectKey, ImmutableArray<CellDataKey> cellDataKeys,
            IColorSwatchSource colorSource, bool useOrderDecorator)
            : this(uiManager.Session.Pipeline, uiManager.StatefulCommandHandlerContainer, uiManager.SelectionPipeline, clipboardDataService,
                fontRepository, hotkeyListener, pageObjectKey, cellDataKeys, colorSource, useOrderDecorator)
        {
        }

        protected DataTableEditorVM(IProjectPipeline projectPipeline, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline,
            IClipboardDataService clipboardDataService, IFontRepository fontRepository, IHotkeyListener hotkeyListener, PageObjectKey pageObjectKey,
            ImmutableArray<CellDataKey> selectedCells, IColorSwatchSource colorSource, bool useOrderDecorator)
        {
            PageObjectKey = pageObjectKey;
            SelectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            Fonts = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
            Colors = colorSource;
            HotkeyListener = hotkeyListener;
            _selectedCells = selectedCells.IsDefault ? ImmutableArray<CellDataKey>.Empty : selectedCells;
            _source = new PageObjectDataSource(pageObjectKey, projectPipeline, commands, clipboardDataService);
            DataSource = useOrderDecorator
                ? new DataSourceOrderDecorator(pageObjectKey, projectPipeline, _source, DimensionOrder.Auto)
                : _source;
        }

        public IColorSwatchSource Colors { get; }

        public IDataGridDataSource DataSource { get; }

        public IFontRepository Fonts { get; }

        public IHotkeyListener HotkeyListener { get; }

        public PageObjectKey PageObjectKey { get; }

        /// <summary>
        /// The cells selected in the editor (the grid sets them as its selection changes).
        /// </summary>
        public ImmutableArray<CellDataKey> SelectedCells
        {
            get => _selectedCells;
            set => SetAndNotifyPropertyChanged(ref _selectedCells, value.IsDefault ? ImmutableArray<CellDataKey>.Empty : value);
        }

        public ISelectionPipeline SelectionPipeline { get; }

        /// <summary>
        /// The order decorator disposes the source it decorates.
        /// </summary>
        public void Dispose()
        {
            if (DataSource is DataSourceOrderDecorator decorator)
            {
                decorator.Dispose();
            }
            else
            {
                _source.Dispose();
            }
        }
    }
}
