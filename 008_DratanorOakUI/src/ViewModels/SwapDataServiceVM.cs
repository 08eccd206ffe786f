/*
 * Keeps a bindable list of SelectableDataSourceVM rows in step with the data service manager's
 * trackers. Tracker arrays from the manager are pushed into an immutable observable collection, a
 * pooled proxy collection maps them to row view models, and the WPF collection exposes those rows
 * to the view. The manager's DataServicesChanged event triggers a reload, and changes to the
 * observed page object refresh every row. Dispose releases the observer and every row.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Events.Disposables;
using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Tracking;
using Dratanor.Oak.Core.Behavior;
using Dratanor.UI.Collections;

namespace Dratanor.Oak.UI.ViewModels
{
    public class SwapDataServiceVM : ViewModelBase, IDisposable
    {
        private readonly IDataServiceManager _dataServiceManager;
        private readonly PageObjectObserver _pageObjectObserver;
        private readonly PooledProxyCollection<IDataServiceTracker, SelectableDataSourceVM> _proxyCollection;
        private readonly ImmutableObservableCollection<IDataServiceTracker> _sourceCollection;
        private EventListener _listener;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public SwapDataServiceVM(PageObjectKey pageObjectKey, ISession session, IProjectPipeline projectPipeline,
            IStatefulCommandHandlerContainer commands)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));
            if (projectPipeline == null) throw new ArgumentNullException(nameof(projectPipeline));
            if (commands == null) throw new ArgumentNullException(nameof(commands));

            _pageObjectObserver = new PageObjectObserver(projectPipeline, pageObjectKey, OnPageObjectChanged);
            _dataServiceManager = session.ManagerHub.DataServiceManager;
            _sourceCollection = new ImmutableObservableCollection<IDataServiceTracker>();
            // The factory takes no tracker argument; every row is built from the same page object
            // key, pipeline and command container.
            _proxyCollection = new PooledProxyCollection<IDataServiceTracker, SelectableDataSourceVM>(_sourceCollection, () => new SelectableDataSourceVM(pageObjectKey, projectPipeline, commands));

            SelectableDataSources = new WpfObservableCollection<SelectableDataSourceVM>(_proxyCollection);
            // Loads the current trackers before subscribing, so the list is filled even if no
            // change event ever fires.
            UpdateItems();

            _listener.SubscribeWeak<DataServiceManager, EventArgs>(_dataServiceManager.DataServicesChanged, OnDataServicesChanged);
        }

        private void OnDataServicesChanged(DataServiceManager sender, EventArgs args)
        {
            UpdateItems();
        }

        private void UpdateItems()
        {
            ImmutableArray<IDataServiceTracker> trackers = _dataServiceManager.GetTrackers();
            _sourceCollection.UpdateItems(trackers);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Returns early when the flag was already set, so repeated Dispose calls do not
            // dispose the observer or the rows a second time.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _pageObjectObserver.Dispose();
            foreach (var item in _proxyCollection)
            {
                item.Dispose();
            }
        }

        public void OnPageObjectChanged(Maybe<IPageObjectResult> result)
        {
            // An empty result is ignored; any present value makes every row refresh.
            if (!result.HasValue) return;
            foreach (var item in _proxyCollection)
            {
                item.Refresh();
            }
        }

        public WpfObservableCollection<SelectableDataSourceVM> SelectableDataSources { get; }
    }
}
