/*
 * Keeps a set of data service trackers in step with the current project's data services, and
 * answers lookups and fetch requests against them. Unless the configuration enables
 * "DataServicePipeline", the constructor subscribes to the project pipeline. Each project that
 * arrives goes through UpdateTrackers into the shared _trackerInfo, and DataServicesChanged is
 * raised when the tracker set changed. Every query method reads from that same _trackerInfo. The
 * fetch methods hand connected trackers to the data importer and do not wait for the work to
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Dratanor.Data.DataServices;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tracking;
using Reactive = System.Reactive.Linq;

namespace Dratanor.Oak.Core.DocumentManagers
{
    /// <summary>
    /// Provides a <see cref="IDataServiceManager"/> that reads data service metadata of opened projects.
    /// </summary>
    public sealed class DataServiceManager : IDataServiceManager
    {
        /// <summary>
        /// Receives every fetch request; this class only selects which trackers to pass on.
        /// </summary>
        private readonly IDataImporterManager _dataImporter;
        /// <summary>
        /// Stays null when the DataServicePipeline option is enabled, because no subscription is
        /// made then; Dispose copes with that through its null-conditional call.
        /// </summary>
        private readonly IDisposable _subscription;
        /// <summary>
        /// The one holder of tracker state: UpdateTrackers writes it on each project push, and all
        /// lookup and fetch methods read it.
        /// </summary>
        private readonly TrackerInfo _trackerInfo;
        private EventSource<DataServiceManager, EventArgs> _dataServicesChanged;

        /// <summary>
        /// Initializes a new <see cref="DataServiceManager"/> instance.
        /// </summary>
        /// <param name="projectPipeline">
        /// The reactive project pipeline used for synchronizing the current project to our state.
        /// </param>
        /// <param name="dataImporter">
        /// The <see cref="IDataImporterManager"/> used for importing the content of our current project's
        /// data services.
        /// </param>
        /// <param name="configuration">The application configuration.</param>
        public DataServiceManager(
            IProjectPipeline projectPipeline,
            IDataImporterManager dataImporter,
            Configuration.IConfiguration configuration)
        {
            _dataImporter = dataImporter ?? throw new ArgumentNullException(nameof(dataImporter));
            _trackerInfo = new TrackerInfo();

            // With the option on, nothing here ever calls UpdateTrackers, so the tracker info
            // keeps whatever state the TrackerInfo constructor gives it.
            if (!configuration.IsEnabled("DataServicePipeline"))
            {
                // StartWith puts the pipeline's last result ahead of later pushes, so the first
                // project handled is the current one rather than the next one to arrive.
                _subscription = Reactive.Observable.StartWith(projectPipeline, projectPipeline.LastResult)
                    .Select(x => x.Project)
                    .Subscribe(UpdateTrackers);
            }
        }

        /// <summary>
        /// An event which is raised whenever the available dataservices have changed.
        /// </summary>
        /// <remarks>
        /// Changes might include adding or removing dataservices, dataservices being connected or disconnected,
        /// and's a dataservices being fetched.
        /// </remarks>
        public IEvent<DataServiceManager, EventArgs> DataServicesChanged
        {
            get
            {
                return _dataServicesChanged.Get();
            }
        }

        private static IDataService GetCheckedOutDataService(IDataServiceTracker tracker)
        {
            // A connected tracker yields the data service returned by WithCheckedOutData, while
            // any other tracker yields its plain DataService.
            return tracker is IConnectedDataServiceTracker connectedTracker
                ? connectedTracker.WithCheckedOutData()
                : tracker.DataService;
        }

        private void StartFetch(ImmutableArray<IConnectedDataServiceTracker> trackers)
        {
            // The batch Fetch call gets no cancellation token, and its task is passed to Forget,
            // so this method returns without waiting for the import.
            _dataImporter.Fetch(trackers, CancellationToken.None).Forget();
        }

        private void UpdateTrackers(Project project)
        {
            ImmutableArray<IDataService> currentDataServices = project.DataServices;

            // The out flag reports whether the tracker set actually changed, so a push that leaves
            // the trackers as they were raises no event.
            _trackerInfo.UpdateFromDataServices(currentDataServices,out bool trackerInfoChanged);

            if (trackerInfoChanged)
            {
                _dataServicesChanged.Raise(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc/>
        public ImmutableArray<IDataService> AllCheckedOut()
        {
            // Reads the Trackers property once, so the array length and every element come from
            // the same snapshot; the result has one entry per tracker, in tracker order.
            ImmutableArray<IDataServiceTracker> trackers = _trackerInfo.Trackers;
            IDataService[] checkedOut = new IDataService[trackers.Length];

            for (int i = 0; i < trackers.Length; ++i)
            {
                checkedOut[i] = GetCheckedOutDataService(trackers[i]);
            }

            return checkedOut.ToImmutableArray();
        }

        /// <inheritdoc/>
        public ImmutableArray<IDataService> AllCheckedOut(IEnumerable<DataServiceKey> keys)
        {
            // Maps each key in the caller's order, keeping duplicates, so the result lines up
            // index by index with the keys.
            return keys.Select(k => GetCheckedOutDataService(_trackerInfo.GetTrackerByKey(k)))
                .ToImmutableArray();
        }

        /// <inheritdoc/>
        public void CancelFetch(IConnectedDataServiceTracker tracker)
        {
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            _subscription?.Dispose();
        }

        /// <inheritdoc/>
        public Maybe<IDataServiceTracker> FindTracker(DataServiceKey dataServiceKey)
        {
            return _trackerInfo.FindTrackerByKey(dataServiceKey);
        }

        /// <inheritdoc/>
        public IDataService GetDataService(DataServiceKey dataServiceKey)
        {
            return _trackerInfo.GetDataServiceByKey(dataServiceKey);
        }

        /// <inheritdoc/>
        public ImmutableArray<IDataService> GetDataServices()
        {
            return _trackerInfo.GetDataServices();
        }

        /// <inheritdoc/>
        public ImmutableArray<IDataService> GetDataServices(IEnumerable<DataServiceKey> keys)
        {
            // Like the overload above, but returns the stored data services without the
            // checked-out view connected trackers would give.
            return keys.Select(k => _trackerInfo.GetDataServiceByKey(k))
                .ToImmutableArray();
        }

        /// <inheritdoc/>
        public IDataServiceTracker GetTracker(DataServiceKey dataServiceKey)
        {
            return _trackerInfo.GetTrackerByKey(dataServiceKey);
        }

        /// <summary>
        /// Gets all data service trackers satisfying the predicate.
        /// </summary>
        /// <param name="predicate">The predicate used to filter trackers.</param>
        /// <returns>All trackers satisfying the predicate.</returns>
        internal ImmutableArray<IDataServiceTracker> GetTrackers(Func<IDataServiceTracker, bool> predicate)
        {
            return _trackerInfo.GetTrackers(predicate);
        }

        /// <inheritdoc/>
        public ImmutableArray<IDataServiceTracker> GetTrackers()
        {
            return _trackerInfo.Trackers;
        }

        /// <inheritdoc/>
        public bool HasConnectedTrackers()
        {
            return _trackerInfo.HasConnectedTrackers();
        }

        /// <inheritdoc/>
        public void StartFetchAll()
        {
            // Sends every connected tracker in one batch call, so the importer can group them
            // itself.
            StartFetch(_trackerInfo.GetConnectedTrackers());
        }

        /// <inheritdoc/>
        public void StartFetch(Func<IConnectedDataServiceTracker, bool> predicate)
        {
            ImmutableArray<IConnectedDataServiceTracker> matchingTrackers =
                _trackerInfo.GetConnectedTrackers(predicate);

            StartFetch(matchingTrackers);
        }

        /// <inheritdoc/>
        public void StartFetch(IConnectedDataServiceTracker tracker)
        {
            // The single-tracker path uses FetchAsync rather than the batch Fetch used by the
            // other overloads; here too the task is handed to Forget and not awaited.
            _dataImporter.FetchAsync(tracker, CancellationToken.None).Forget();
        }

        /// <inheritdoc/>
        public bool TryGetDataService(DataServiceKey dataServiceKey, out IDataService dataService)
        {
            return _trackerInfo.TryGetDataService(dataServiceKey, out dataService);
        }
    }
}
