/*
 * Lets the user pick one of the workbooks currently open in Excel and connect a page object's data
 * to it. The workbook list is fetched during construction and again through RefreshWorkbooks, with
 * each workbook wrapped in an item for display. Selecting a workbook does three things in order:
 * it runs a command that writes the page object's data to that workbook, raises the close request
 * to listeners, and runs a command that opens the data connection editor for the same page object
 * key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Dratanor.Data.Excel.Services;
using Dratanor.Data.Primitives;
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Interfaces;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class CreateExcelDataServiceVM : ViewModelBase, IViewableWithMetaData, IEnvironmentTriggerProvider, ICloseRequester
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectKey _pageObjectKey;
        private IExcelService _excelService;
        private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
        private EventSource<ICloseRequester, EventArgs> _requestClose;

        /// <summary>
        /// A null excelService or commands throws at once, while pageObjectKey and
        /// environmentTrigger are stored without a check.
        /// </summary>
        public CreateExcelDataServiceVM(PageObjectKey pageObjectKey, IExcelService excelService, IStatefulCommandHandlerContainer commands, IEnvironmentTrigger environmentTrigger)
        {
            _pageObjectKey = pageObjectKey;
            _excelService = excelService 
                ?? throw new ArgumentNullException(nameof(excelService));

            _commands = commands 
                ?? throw new ArgumentNullException(nameof(commands));

            EnvironmentTrigger = environmentTrigger;

            MetaData = new ManualMetaData("Establish Excel connection", AbstractIcons.DocExcel);

            // The list is loaded here so that the first binding shows the open workbooks instead
            // of the empty default.
            OnRefreshWorkbooks();
            SelectWorkbookCommand = new RelayCommand<OpenWorkbookItem>(OnSelectWorkbookCommand);
            RefreshWorkbooks = new RelayCommand(OnRefreshWorkbooks);
        }

        public IEnvironmentTrigger EnvironmentTrigger { get; }

        public bool HasOpenWorkbooks { get; protected set; }

        public IUIMetaData MetaData { get; }

        public ICommand RefreshWorkbooks { get; }

        public ICommand SelectWorkbookCommand { get; }

        public IEnumerable<OpenWorkbookItem> Workbooks { get; set; } = Enumerable.Empty<OpenWorkbookItem>();

        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

        /// <summary>
        /// Disposing this view model also disposes the environment trigger it was given, so the
        /// caller hands over ownership of that trigger.
        /// </summary>
        public void Dispose() => EnvironmentTrigger.Dispose();

        private void OnRefreshWorkbooks()
        {
            // Blocks the calling thread until the Excel service answers, and GetResult rethrows a
            // failure's own exception rather than an AggregateException.
            ImmutableArray<Workbook> openWorkbooks = 
                _excelService.RequestOpenWorkbooks().GetAwaiter().GetResult();

            Workbooks = ImmutableArray.Create(
                openWorkbooks.Select(x => new OpenWorkbookItem(x))
                .ToArray());

            // Neither Workbooks nor HasOpenWorkbooks notifies when assigned, so both changes are
            // raised explicitly afterwards.
            HasOpenWorkbooks = Workbooks.Count() > 0;

            OnPropertyChanged(nameof(Workbooks));
            OnPropertyChanged(nameof(HasOpenWorkbooks));
        }

        private void OnSelectWorkbookCommand(OpenWorkbookItem workbook)
        {
            WritePageObjectDataToExcelCommand writeToExcelCommand =
                new WritePageObjectDataToExcelCommand(_pageObjectKey, workbook.Workbook);

            // The write command runs first, before listeners are asked to close this view.
            _commands.Bake(writeToExcelCommand).Execute();

            _requestClose.Raise(this, EventArgs.Empty);

            FloatingEditorPositionContext positionContext =
                 new FloatingEditorPositionContext();

            // The editor gets a new position context rather than one taken from this view.
            ShowPageObjectDataConnectionEditorCommand connectCommand =
                new ShowPageObjectDataConnectionEditorCommand(_pageObjectKey, positionContext);

            _commands.Bake(connectCommand).Execute();
        }

        public struct OpenWorkbookItem
        {
            public OpenWorkbookItem(Workbook workbook)
            {
                Workbook = workbook;
                FileName = workbook.FilePath.GetFileName();
                FullPath = GetPath(workbook.FilePath);
            }

            public string FileName { get; }

            public string FullPath { get; }

            public Workbook Workbook { get; }

            /// <summary>
            /// Absolute and OneDrive paths return their full path, and a compound path returns its
            /// absolute part. Any other path type falls back to the bare file name, so FullPath can
            /// equal FileName.
            /// </summary>
            private static string GetPath(IFilePath filePath)
            {
                switch (filePath)
                {
                    case AbsoluteFilePath x: return x.Path;
                    case OneDriveFilePath x: return x.Path;
                    case CompoundPath x: return x.AbsolutePath.Path;
                }

                return filePath.GetFileName();
            }
        }
    }
}
