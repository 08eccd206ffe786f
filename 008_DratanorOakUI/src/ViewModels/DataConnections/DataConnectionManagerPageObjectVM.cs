/*
 * Turns one page object's data-service results into bindable display state: a description, a page
 * name, an icon, a brush and a fetching flag. Results enter through OnNewResult. It re-subscribes
 * to the page object's result stream when the page object key changes, passes any data-service
 * result to a DataConnectionStateResolver, and then refreshes the display at once. The resolver's
 * state changes first update the icon and IsFetching, and are then relayed through a
 * BehaviorSubject. That lets callers read the latest state synchronously or observe it. Dispose
 * ends the page subscription and the resolver relay.
 */
namespace Dratanor.Oak.UI.ViewModels.DataConnections {
    using Dratanor.Foundation;
    using Dratanor.Library.Commands;
    using Dratanor.Library.Meta;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DataServiceManagement;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Services;
    using Dratanor.Oak.UI.Commands;
    using Dratanor.Oak.UI.Services;
    using System;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Windows.Input;
    using System.Windows.Media;

    public sealed class DataConnectionManagerPageObjectVM : ViewModelBase, IDataConnectionManagerPageObjectVM, IInjectableViewModel {
        private static readonly SolidColorBrush s_upToDataBrush;
        private static readonly SolidColorBrush s_warningBrush;
        private static readonly SolidColorBrush s_errorBrush;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IDisposable _dataConnectionResultSubscription;
        private readonly DataConnectionStateResolver _dataConnectionStateResolver;
        /// <summary>
        /// Assigning a new Disposable disposes the previous one, so only the subscription for the
        /// current page object key stays live.
        /// </summary>
        private readonly SerialDisposable _subscription =
            new SerialDisposable();
        private readonly BehaviorSubject<DataConnectionStateResult> _onDataConnectionStateChanged;
        private readonly IPageNameService _pageNameService;
        private readonly IPlotDefinitionNameResolver _plotDefinitionNameService;
        private readonly IResultInspector _resultInspector;
        private SolidColorBrush _brush;
        /// <summary>
        /// Null until the first OnNewResult call. Until then DataServiceKey, PageObjectKey and
        /// GetCurrentDataTimeStamp return null, and ClickCommand does nothing.
        /// </summary>
        private IPageObjectDataServiceResult? _currentResult;
        private string _description;
        private bool _hideBottomConnector;
        private AbstractIcons _icon;
        private bool _isFetching;
        private string _pageName;

        /// <summary>
        /// Freezing makes each shared brush unmodifiable, so one WPF brush instance can serve every
        /// view model and be used from any thread.
        /// </summary>
        static DataConnectionManagerPageObjectVM() {
            s_upToDataBrush = new SolidColorBrush(Color.FromRgb(45, 203, 112));
            s_upToDataBrush.Freeze();
            s_warningBrush = new SolidColorBrush(Color.FromRgb(255, 193, 7));
            s_warningBrush.Freeze();
            s_errorBrush = new SolidColorBrush(Color.FromRgb(255, 89, 89));
            s_errorBrush.Freeze();
        }

        public DataConnectionManagerPageObjectVM(
            IResultInspector resultInspector,
            IPlotDefinitionNameResolver plotDefinitionNameService,
            IPageNameService pageNameService,
            IStatefulCommandHandlerContainer commands) {
            _resultInspector = resultInspector;
            _plotDefinitionNameService = plotDefinitionNameService;
            _pageNameService = pageNameService;
            _commands = commands;
            _brush = s_upToDataBrush;
            _pageName = "";
            _description = "";
            _icon = AbstractIcons.FR_IconDataServicesUpToDate;
            _dataConnectionStateResolver = new();
            // Seeded with an up-to-date state for the empty key and empty storage stamped with the
            // current UTC time. Value is therefore never unset before the resolver emits, and it
            // matches the initial green brush and up-to-date icon.
            _onDataConnectionStateChanged = new(
                DataConnectionStateResult.FromUpToDate(Data.DataServices.DataServiceKey.Empty,
                new Data.Infrastructure.ExternalData(Data.Infrastructure.DenseDataStorage.Empty, DateTime.UtcNow)));
            // Do runs OnDataConnectionStateChangedCore before the subject forwards each value, so
            // Icon, Brush and IsFetching are already updated when subscribers to
            // OnDataConnectionStateChanged see the state.
            _dataConnectionResultSubscription =
                _dataConnectionStateResolver.OnDataConnectionStateChanged()
                .Do(OnDataConnectionStateChangedCore)
                .Subscribe(_onDataConnectionStateChanged);
            ClickCommand = new RelayCommand(OnClickCommand);
        }

        public SolidColorBrush Brush {
            get => _brush; set => SetAndNotifyPropertyChanged(ref _brush, value);
        }

        public ICommand ClickCommand { get; }

        /// <summary>
        /// Null when there is no current result or when the result carries no data-service result.
        /// </summary>
        public Data.DataServices.DataServiceKey? DataServiceKey => _currentResult?.DataServiceResult?.DataService.Key;

        public string Description {
            get => _description;
            set => SetAndNotifyPropertyChanged(ref _description, value);
        }

        public bool HideBottomConnector {
            get => _hideBottomConnector;
            set => SetAndNotifyPropertyChanged(ref _hideBottomConnector, value);
        }

        public AbstractIcons Icon {
            get => _icon; set => SetAndNotifyPropertyChanged(ref _icon, value);
        }

        public bool IsFetching {
            get => _isFetching;
            set => SetAndNotifyPropertyChanged(ref _isFetching, value);
        }

        public string PageName {
            get => _pageName; set => SetAndNotifyPropertyChanged(ref _pageName, value);
        }

        public PageObjectKey? PageObjectKey => _currentResult?.PageObjectKey;

        /// <summary>
        /// Returns a timestamp only when the current data service's data implements ITimestampData.
        /// Any other data, or none, gives null.
        /// </summary>
        public DateTime? GetCurrentDataTimeStamp() {
            if (_currentResult == null) return null;
            var data = _currentResult.DataServiceResult?.DataService.Data;
            if (data is not Data.Infrastructure.ITimestampData provider) return null;
            return provider.Timestamp;
        }

        public DataConnectionStateResult GetDataConnectionStateResult() {
            return _onDataConnectionStateChanged.Value;
        }

        public IObservable<DataConnectionStateResult> OnDataConnectionStateChanged() {
            return _onDataConnectionStateChanged;
        }

        public void OnNewResult(IPageObjectDataServiceResult newResult) {
            var oldResult = _currentResult;
            // The null-forgiving access is reached only after the oldResult null check in the
            // condition below has failed, because || short-circuits.
            bool PageObjectKeyChanged() => oldResult!.PageObjectKey != newResult.PageObjectKey;
            _currentResult = newResult;
            // For example, the first call subscribes. A later call with the same key keeps the
            // existing subscription. A call with a different key replaces it through the
            // SerialDisposable.
            if (oldResult is null || PageObjectKeyChanged()) {
                Subscribe(_currentResult.PageObjectKey);
            }

            var result = _currentResult.DataServiceResult;
            // A result without a data-service result leaves the resolver's state, and with it the
            // icon, unchanged.
            if (result is not null) {
                _dataConnectionStateResolver.OnNewResult(result);
            }
            // Looks up the page object's current result synchronously, so the description and page
            // name refresh even when the observed stream does not emit for this call.
            OnNewResult(_currentResult.PageObjectKey);
        }

        private string GetPageName(PageObjectKey pageObjectKey) {
            // Gives the lowercased page name, or "unknown slide" when no page contains the page
            // object.
            string? result = _resultInspector.FindPage(pageObjectKey)?.Pipe(x => _pageNameService.GetName(x.Key).ToLower()) ?? "unknown slide";
            return result;
        }

        /// <summary>
        /// Reached both from the result subscription and directly from OnNewResult. Chart objects
        /// are described by their plot definition's resolved name, and every other page object type
        /// by "Visual grid".
        /// </summary>
        private void Handle(IPageObjectResult pageObjectResult) {
            var pageObject = pageObjectResult.PageObject;
            if (pageObject is ChartObject chartObject) {
                Description = _plotDefinitionNameService.ResolveName(chartObject.Structure.PlotDefinition.Key);
            } else {
                Description = "Visual grid";
            }

            // Reapplies the icon from the subject's latest state, because a new page object result
            // does not carry a connection state of its own.
            var result = _onDataConnectionStateChanged.Value;
            UpdateIcon(result.DataConnectionState);

            PageName = GetPageName(pageObject.Key);
        }

        private void OnCancelled() {
            IsFetching = false;
            UpdateIcon(DataConnectionState.Cancelled);
        }

        private void OnClickCommand() {
            // Does nothing before any result has arrived.
            if (_currentResult == null) return;
            var command = new GotoAndSelectPageObjectCommand(_currentResult.PageObjectKey);
            // The command is baked through the injected container and only attempted, so
            // navigation runs only if the container's handler allows it.
            _commands.Bake(command).TryExecute();
        }

        private void OnDataConnectionStateChangedCore(DataConnectionStateResult result) {
            // States without a case here are ignored. UpdateIcon, by contrast, throws
            // NotSupportedException for any state it has no case for.
            switch (result.DataConnectionState) {
                case DataConnectionState.Faulted:
                    OnFaulted();
                    break;
                case DataConnectionState.Cancelled:
                    OnCancelled();
                    break;
                case DataConnectionState.IsFetching:
                    OnFetching();
                    break;
                case DataConnectionState.NewDataAvailable:
                    OnNewDataAvailable();
                    break;

                case DataConnectionState.UpToDate:
                    OnUpToDate();
                    break;
            }
        }

        private void OnFaulted() {
            IsFetching = false;
            UpdateIcon(DataConnectionState.Faulted);
        }

        /// <summary>
        /// Fetching is the only state that sets IsFetching to true. Each other handled state clears
        /// it.
        /// </summary>
        private void OnFetching() {
            IsFetching = true;
            UpdateIcon(DataConnectionState.IsFetching);
        }

        private void OnNewDataAvailable() {
            IsFetching = false;
            UpdateIcon(DataConnectionState.NewDataAvailable);
        }

        /// <summary>
        /// Returns without changing anything when the inspector has no result for the key.
        /// </summary>
        private void OnNewResult(PageObjectKey pageObjectKey) {
            var pageObjectResult = _resultInspector.FindPageObjectResult(pageObjectKey);
            if (pageObjectResult is null) return;
            Handle(pageObjectResult);
        }

        private void OnUpToDate() {
            IsFetching = false;
            UpdateIcon(DataConnectionState.UpToDate);
        }

        private void Subscribe(PageObjectKey pageObjectKey) {
            // ExceptNulls drops null results, so Handle is never called with null.
            _subscription.Disposable = _resultInspector.ObservePageObjectResult(pageObjectKey).ExceptNulls()
                .Subscribe(Handle);
        }

        /// <summary>
        /// Fetching pairs the refresh icon with the green up-to-date brush. Cancelled and new data
        /// share the warning brush and differ only in their icons. Faulted alone uses the error
        /// brush.
        /// </summary>
        private void UpdateIcon(DataConnectionState state) {
            switch (state) {
                case DataConnectionState.IsFetching:
                    Icon = AbstractIcons.FR_IconFeatherRefreshCw;
                    Brush = s_upToDataBrush;
                    break;

                case DataConnectionState.Faulted:
                    Icon = AbstractIcons.FR_IconFeatherAlertOctagon;
                    Brush = s_errorBrush;
                    break;

                case DataConnectionState.Cancelled:
                    Icon = AbstractIcons.FR_IconFeatherAlertTriangle;
                    Brush = s_warningBrush;
                    break;

                case DataConnectionState.NewDataAvailable:
                    Icon = AbstractIcons.FR_IconFeatherDownload;
                    Brush = s_warningBrush;
                    break;

                case DataConnectionState.UpToDate:
                    Icon = AbstractIcons.FR_IconDataServicesUpToDate;
                    Brush = s_upToDataBrush;
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Disposes the current page object subscription and the relay from the resolver, so no
        /// further results or states update this view model.
        /// </summary>
        public void Dispose() {
            _subscription.Dispose();
            _dataConnectionResultSubscription.Dispose();
        }
    }
}
