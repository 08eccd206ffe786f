/*
 * Keeps one summary state for a group of data connections and exposes it to a WPF view. Initialize
 * binds a DynamicData cache of page-object results to a sorted read-only collection of
 * per-connection view models. Whenever items are added or removed, the class resubscribes to every
 * item's state-change stream. Each change snapshots all items' results, derives a group state that
 * sets the bound flags, and pushes the snapshot into a behavior subject for observers. Commands
 * turn the items' data service keys into fetch, update and change-file commands run through the
 * command container. Initialize may run only once, and Dispose ends both subscriptions and the
 * context menu items.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Oak.UI.Services;
using Dratanor.UI.WpfControls;
using Dratanor.Office.Exceptions;
using DynamicData;
using Dratanor.Library.Commands;
using Dratanor.Oak.UI.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Data.Infrastructure;
using System.Collections.ObjectModel;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    public sealed class DataConnectionGroupVM : ViewModelBase, IDataConnectionGroupVM
    {
        /// <summary>
        /// Shared by ErrorStringFromException and SetWorkbookMissingErrorState so both paths show
        /// identical text.
        /// </summary>
        private const string c_workbookNotFoundErrorMessage = "Workbook not found";
        private readonly IStatefulCommandHandlerContainer _commands;
        /// <summary>
        /// Holds the merged per-item state subscription; assigning a new one disposes the previous,
        /// so only the current set of items is watched.
        /// </summary>
        private readonly SerialDisposable _dataStateChangedSubscription;
        private readonly IPageNameService _pageNameService;
        /// <summary>
        /// Holds the Initialize pipeline subscription, which also keeps _dataConnections populated.
        /// </summary>
        private readonly SerialDisposable _serialDisposable;
        private readonly DataConnectionSorter _sorter;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly InterlockedBoolean _initialized = new InterlockedBoolean(false);
        /// <summary>
        /// Starts empty so GetDataConnectionStateResults and new subscribers get a value before any
        /// item reports; it replays the latest snapshot to each new subscriber.
        /// </summary>
        private readonly BehaviorSubject<ImmutableArray<DataConnectionStateResult>> _onDataConnectionResults = new BehaviorSubject<ImmutableArray<DataConnectionStateResult>>(ImmutableArray<DataConnectionStateResult>.Empty);
        /// <summary>
        /// Null until Bind in Initialize fills it.
        /// </summary>
        private ReadOnlyObservableCollection<IDataConnectionManagerPageObjectVM>? _dataConnections;
        private DataConnectionState _dataConnectionState;
        private string _groupName;
        private IDataConnectionGroupKey? _key;


        /// <summary>
        /// Set only in SetIsFetchingState, as "finished / total".
        /// </summary>
        public string FetchingText { get; private set; } = string.Empty;
        public DataConnectionGroupVM([AllowNull] IProjectPipeline projectPipeline, IResultInspector resultInspector, IPageNameService pageNameService, IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands)
        {
            _pageNameService = pageNameService;
            _viewModelFactory = viewModelFactory;
            _commands = commands;
            FileOptions = new ExtendedContextMenu();

            _sorter = new DataConnectionSorter(resultInspector, _pageNameService);

            DataTimeStamp = DateTime.UtcNow.ToString();
            GroupIcon = AbstractIcons.Font_Awesome_Solid_Groups;
            _groupName = "";
            ErrorState = new DataConnectionErrorState();
            CheckCommand = new RelayCommand(OnCheckCommand);
            UpdateCommand = new RelayCommand(OnUpdateCommand);
            SelectFileCommand = new RelayCommand(OnSelectFileCommand);
            FileOptionsContextMenuOpenCommand = new RelayCommand(OnFileOptionsContextMenuOpenCommand);
            _dataStateChangedSubscription = new SerialDisposable();
            _serialDisposable = new SerialDisposable();
            _dataConnectionState = DataConnectionState.NoChanges;

            // Calls the core directly with NoChanges so the flags start as up to date and their
            // notifications are raised before any items exist.
            UpdateDataConnectionGroupStateCore(_dataConnectionState, ImmutableArray<DataConnectionStateResult>.Empty);
        }

        public ICommand CheckCommand { get; }
        public int DataConnectionCount => DataConnections.Count();
        public ReadOnlyObservableCollection<IDataConnectionManagerPageObjectVM>? DataConnections => _dataConnections;
        public string DataTimeStamp { get; private set; }
        public DataConnectionErrorState ErrorState { get; }
        public ICommand FileOptionsContextMenuOpenCommand { get; }
        public ContextMenu FileOptions { get; }
        public AbstractIcons GroupIcon { get; private set; }
        public string GroupName
        {
            get => _groupName;
            set => SetAndNotifyPropertyChanged(ref _groupName, value);
        }
        /// <summary>
        /// Derived, so OnDataConnectionsChanged raises its notification by hand.
        /// </summary>
        public bool HasConnections => DataConnectionCount > 0;
        public bool IsFetching { get; private set; }
        public bool IsNewDataAvailable { get; private set; }
        public bool IsUpToDate { get; private set; }
        public ICommand SelectFileCommand { get; }
        public ICommand UpdateCommand { get; }

        /// <summary>
        /// Maps one exception to user text. For named-range, read-size and worksheet errors the
        /// specific text is used only when errorCount is 1; with 3 NamedRangeMissingException
        /// errors the result is "Errors found". File-not-found and suspended-object-model messages
        /// ignore the count.
        /// </summary>
        private static string ErrorStringFromException(Exception ex, int errorCount)
        {
            return ex switch
            {
                FileNotFoundException _ => c_workbookNotFoundErrorMessage,
                NamedRangeMissingException _ => errorCount == 1 ? "Named range not found" : "Errors found",
                RangeExceedsLegalReadSizeException _ => errorCount == 1 ? "A range was too large" : "Errors found",
                ObjectModelSuspendedException _ => "Excel is busy - open source file manually",
                WorksheetMissingException _ => errorCount == 1 ? "Worksheet not found" : "Errors found",
                _ => "Connection error",
            };
        }

        /// <summary>
        /// Counts every non-fetching result as finished: 5 results with 2 still fetching give "3 /
        /// 5".
        /// </summary>
        private string GetFetchingText(ImmutableArray<DataConnectionStateResult> results)
        {
            var size = results.Count(x => x.DataConnectionState == DataConnectionState.Fetching);
            var total = results.Length - size;
            StringBuilder builder = new StringBuilder();
            _ = builder.Append(total);
            _ = builder.Append(" / ");
            _ = builder.Append(results.Length);
            return builder.ToString();
        }

        /// <summary>
        /// Precedence is Fetching, then Faulted, then all Cancelled, then NewDataAvailable, else
        /// NoChanges. One fetching and one faulted item give Fetching, and a mix of Cancelled and
        /// NoChanges gives NoChanges.
        /// </summary>
        private DataConnectionState GetGroupState(ImmutableArray<DataConnectionStateResult> results)
        {
            if (results.Any(x => x.DataConnectionState == DataConnectionState.Fetching))
            {
                return DataConnectionState.Fetching;
            }

            if (results.Any(x => x.DataConnectionState == DataConnectionState.Faulted))
            {
                return DataConnectionState.Faulted;
            }

            // All is true on an empty array, so no results yields Cancelled, which is shown as up
            // to date.
            if (results.All(x => x.DataConnectionState == DataConnectionState.Cancelled))
            {
                return DataConnectionState.Cancelled;
            }

            if (results.Any(x => x.DataConnectionState == DataConnectionState.NewDataAvailable))
            {
                return DataConnectionState.NewDataAvailable;
            }

            return DataConnectionState.NoChanges;
        }

        /// <summary>
        /// Fetches every item whose key is a DataServiceKey, since OfType drops nulls, with a token
        /// that cannot be cancelled from here.
        /// </summary>
        private void OnCheckCommand()
        {
            if (_dataConnections is null)
            {
                return;
            }

            FetchDataServicesCommand command = new FetchDataServicesCommand(_dataConnections.Select(x => x.DataServiceKey).OfType<DataServiceKey>().ToImmutableArray(), System.Threading.CancellationToken.None);
            _commands.Bake(command).Execute();
        }



        private void OnDataConnectionsChanged(IChangeSet changeSet)
        {
            if (_dataConnections is null)
            {
                return;
            }

            // Rebuilds only when membership changes. Any item's state change snapshots the current
            // results of all items, not just the changed one. Do runs before Subscribe, so the
            // flags are updated before subject observers see the array.
            if (changeSet.Adds > 0 || changeSet.Removes > 0)
            {
                _dataStateChangedSubscription.Disposable = _dataConnections.Select(x => x.OnDataConnectionStateChanged()).Merge().Select(_ => _dataConnections.Select(x => x.GetDataConnectionStateResult()).ToImmutableArray())
                    .Do(UpdateDataConnectionGroupState).Subscribe(_onDataConnectionResults);
            }

            // Marks the item currently last in sorted order so it draws no bottom connector.
            if ((DataConnections?.Count ?? 0) > 0)
            {
                DataConnections.Last().HideBottomConnector = true;
            }

            // Recomputed on every change set, updates included.
            UpdateDataTimeStamp();

            OnPropertyChanged(nameof(HasConnections));
            OnPropertyChanged(nameof(DataConnectionCount));
        }

        /// <summary>
        /// Acts as a toggle, closing the menu if it is open. Otherwise the menu items are rebuilt
        /// from the current keys on each open, so they match the present items.
        /// </summary>
        private void OnFileOptionsContextMenuOpenCommand()
        {
            if (FileOptions.IsOpen)
            {
                FileOptions.IsOpen = false;
                return;
            }

            if (_key is null)
            {
                return;
            }

            ImmutableArray<DataServiceKey> dataServiceKeys = ImmutableArray.ToImmutableArray(_dataConnections.Select(x => x.DataServiceKey).ExceptNulls());
            DataConnectionGroupCommandBag bag = DataConnectionGroupCommandBag.Create(_commands, _key, dataServiceKeys);
            FileOptions.FillItems(bag.AsContextMenu());
            FileOptions.IsOpen = true;
        }

        /// <summary>
        /// Needs _key from Initialize; null service keys are left out before the command is built.
        /// </summary>
        private void OnSelectFileCommand()
        {
            if (_key is null)
            {
                return;
            }

            ImmutableArray<DataServiceKey> dataServiceKeys = ImmutableArray.ToImmutableArray(_dataConnections.Select(x => x.DataServiceKey).ExceptNulls());
            ChangeDataConnectionGroupFileCommand command = new ChangeDataConnectionGroupFileCommand(_key, dataServiceKeys);
            _commands.Bake(command).Execute();
        }

        /// <summary>
        /// Only items reporting NewDataAvailable contribute, mapped from service key to external
        /// data. ToImmutableDictionary throws ArgumentException if two such items share a
        /// DataServiceKey.
        /// </summary>
        private void OnUpdateCommand()
        {
            UpdateDataServicesCommand command = new UpdateDataServicesCommand(_dataConnections.Select(x => x.GetDataConnectionStateResult()).Where(x => x.DataConnectionState == DataConnectionState.NewDataAvailable).ToImmutableDictionary(x => x.DataServiceKey, x => x.ExternalData), System.Threading.CancellationToken.None);

            _commands.Bake(command).Execute();
        }

        /// <summary>
        /// A cancelled group is shown exactly like an up-to-date one.
        /// </summary>
        private void SetCancelledState()
        {
            SetUpToDateState();
        }

        /// <summary>
        /// Reads the items' current results rather than the snapshot passed in. If no item carries
        /// an exception, it returns without touching the flags, so the previous flags stay.
        /// </summary>
        private void SetFaultedState()
        {
            var exceptions = this.DataConnections.Select(x => x.GetDataConnectionStateResult()).Select(x => x.Exception).ExceptNulls().Memoize();

            if (!exceptions.Any())
            {
                return;
            }

            // A missing workbook wins over every other error wherever it appears, and uses the
            // error state with the third flag set.
            if (exceptions.Any(x => x is FileNotFoundException))
            {
                SetWorkbookMissingErrorState();
                return;
            }

            // The first exception picks the message, and the total count decides whether it stays
            // specific.
            SetOtherErrorState(exceptions.First(), exceptions.Count());
        }

        private void SetIsFetchingState(ImmutableArray<DataConnectionStateResult> results)
        {
            FetchingText = GetFetchingText(results);
            ErrorState.SetNoErrorState();
            IsNewDataAvailable = false;
            IsUpToDate = false;
            IsFetching = true;
            OnPropertyChanged(nameof(FetchingText));
        }

        private void SetNewDataAvailableState()
        {
            ErrorState.SetNoErrorState();
            IsNewDataAvailable = true;
            IsUpToDate = false;
            IsFetching = false;
        }

        private void SetOtherErrorState(Exception exception, int errorCount)
        {
            var message = ErrorStringFromException(exception, errorCount);

            ErrorState.SetErrorState(message, true, false);
            IsNewDataAvailable = false;
            IsUpToDate = false;
            IsFetching = false;
        }


        private void SetUpToDateState()
        {
            ErrorState.SetNoErrorState();
            IsNewDataAvailable = false;
            IsUpToDate = true;
            IsFetching = false;
        }

        private void SetWorkbookMissingErrorState()
        {
            ErrorState.SetErrorState(c_workbookNotFoundErrorMessage, true, true);
            IsNewDataAvailable = false;
            IsUpToDate = false;
            IsFetching = false;
        }

        /// <summary>
        /// Records the state and applies the matching flags. The four notifications are raised here
        /// because those setters are private auto-properties that raise nothing. Any enum value not
        /// listed throws NotSupportedException.
        /// </summary>
        private void UpdateDataConnectionGroupStateCore(DataConnectionState dataConnectionState, ImmutableArray<DataConnectionStateResult> results)
        {
            _dataConnectionState = dataConnectionState;

            switch (dataConnectionState)
            {
                case DataConnectionState.Fetching:
                    SetIsFetchingState(results);
                    break;
                case DataConnectionState.Faulted:
                    SetFaultedState();
                    break;
                case DataConnectionState.Cancelled:
                    SetCancelledState();
                    break;
                case DataConnectionState.NoChanges:
                    SetUpToDateState();
                    break;
                case DataConnectionState.NewDataAvailable:
                    SetNewDataAvailableState();
                    break;
                default:
                    throw new NotSupportedException();
            }

            OnPropertyChanged(nameof(ErrorState));
            OnPropertyChanged(nameof(IsNewDataAvailable));
            OnPropertyChanged(nameof(IsUpToDate));
            OnPropertyChanged(nameof(IsFetching));
        }

        private void UpdateDataConnectionGroupState(ImmutableArray<DataConnectionStateResult> results)
        {
            var state = GetGroupState(results);
            UpdateDataConnectionGroupStateCore(state, results);
        }

        /// <summary>
        /// Among items with new data, takes the oldest current data timestamp and formats it
        /// relative to now. Nulls are filtered out, and if none remain the stamp becomes empty.
        /// </summary>
        private void UpdateDataTimeStamp()
        {
            var time = _dataConnections.Select(x => (vm: x, state: x.GetDataConnectionStateResult())).Where(x => x.state.DataConnectionState == DataConnectionState.NewDataAvailable).Select(x => x.vm.GetCurrentDataTimeStamp()).Where(x => x.HasValue).OrderBy(x => x).FirstOrDefault();

            if (time.HasValue)
            {
                DataTimeStamp = time.Value.DifferenceString(DateTime.UtcNow);
            }
            else
            {
                DataTimeStamp = string.Empty;
            }

            OnPropertyChanged(nameof(DataTimeStamp));
        }

        /// <summary>
        /// Disposing _serialDisposable ends the pipeline; DisposeMany in that pipeline disposes the
        /// item view models.
        /// </summary>
        public void Dispose()
        {
            _dataStateChangedSubscription.Dispose();
            _serialDisposable.Dispose();
            ContextMenuExtensions.DisposeItems(FileOptions);
        }

        /// <summary>
        /// Latest pushed snapshot; empty until some item first reports a state change.
        /// </summary>
        public ImmutableArray<DataConnectionStateResult> GetDataConnectionStateResults()
        {
            return _onDataConnectionResults.Value;
        }
        /// <summary>
        /// A second call throws InvalidOperationException instead of building a second pipeline.
        /// </summary>
        public void Initialize(IDataConnectionGroupKey key, IObservableCache<IPageObjectDataServiceResult, PageObjectKey> source)
        {
            if (_initialized.CompareExchangeTo(true))
            {
                throw new InvalidOperationException("Already initialized");
            }

            _key = key;
            GroupName = key.Name;
            GroupIcon = key.Icon;
            // A new cache entry creates a view model through the factory and feeds it the first
            // result. An update feeds the existing view model, keeping its instance. Items are
            // then sorted, bound into _dataConnections and handed to OnDataConnectionsChanged, and
            // removed view models are disposed.
            _serialDisposable.Disposable = source.Connect().TransformWithUpdate(x => _viewModelFactory.Create<IDataConnectionManagerPageObjectVM>(vm => vm.OnNewResult(x)),
                (vm, newResult) => vm.OnNewResult(newResult)).Sort(_sorter).Bind(out _dataConnections).Do(OnDataConnectionsChanged).DisposeMany().Subscribe();
        }
        /// <summary>
        /// Backed by the behavior subject, so a new subscriber immediately receives the current
        /// snapshot.
        /// </summary>
        public IObservable<ImmutableArray<DataConnectionStateResult>> OnDataConnectionResultsChanged()
        {
            return _onDataConnectionResults;
        }
    }
}
