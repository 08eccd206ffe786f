/*
 * Restarts fetches for Excel-backed data services when their workbook files change on disk. Unless
 * the "DataServicePipeline" configuration flag is enabled, it listens for changes to the data
 * service manager's set of services. Each change rebuilds the list of local workbook paths and
 * hands it to a BulkFileWatcher. When that watcher reports a changed file, the services pointing
 * at that path are looked up in the last stored snapshot. A fetch limited to their trackers is
 * then queued on the dispatcher captured at construction.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Threading;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.DocumentManagers
{
    public sealed class DataServiceFileWatcherManager : IDisposable
    {
        private readonly BulkFileWatcher                 _bulkFileWatcher;
        private readonly Configuration.IConfiguration _configuration;
        private readonly IEventSubscriptionToken         _dataServiceManagerChangedToken;
        private readonly DataServiceManager              _dataServiceManager;
        /// <summary>
        /// Taken from Dispatcher.CurrentDispatcher in the constructor, so StartFetch runs on the
        /// thread that constructed this object.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher _dispatcher;
        private readonly IFileService                    _fileService;
        private readonly IEventSubscriptionToken         _fileWatcherPoolFileChangedToken;

        /// <summary>
        /// Snapshot from the latest parse; OnFileChanged matches changed paths against it rather
        /// than asking the manager again.
        /// </summary>
        private ImmutableArray<IDataService> _dataServices;
        private EventListener                _listener;

        public DataServiceFileWatcherManager(
            DataServiceManager dataServiceManager,
            IFileService       fileService,
            Configuration.IConfiguration     configuration)
        {
            _dataServiceManager = dataServiceManager ?? throw new ArgumentNullException(nameof(dataServiceManager));
            _fileService        = fileService;
            _configuration      = configuration;

            _bulkFileWatcher = new BulkFileWatcher(fileService);
            _dataServices    = ImmutableArray<IDataService>.Empty;
            _dispatcher      = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // With the flag enabled nothing is subscribed, both tokens stay null and the watcher
            // set stays empty.
            if (!configuration.IsEnabled("DataServicePipeline"))
            {
                _dataServiceManagerChangedToken = _listener
                                                 .SubscribeWeak<DataServiceManager, EventArgs>(dataServiceManager.DataServicesChanged, (_, __) => { ParseDataServices(); });

                _fileWatcherPoolFileChangedToken = _listener.SubscribeStrong<BulkFileWatcher, DataEventArgs<string>>(_bulkFileWatcher.FileChanged, OnFileChanged);

                // Runs an initial parse so files are watched before the first DataServicesChanged
                // event arrives.
                ParseDataServices();
            }
        }

        ImmutableArray<string> GetLocalFilePaths(ImmutableArray<IDataService> dataServices)
        {
            // The set removes duplicate paths when several services read the same workbook.
            var localFilepaths = new System.Collections.Generic.HashSet<string>();
            foreach (var dataService in dataServices)
            {
                // This filter must come before TryGetLocalFilepath, which throws for anything
                // other than an ExcelDataService.
                if (!IsTrackable(dataService))
                {
                    continue;
                }

                string localFilepath;
                var    resolved = TryGetLocalFilepath(dataService, out localFilepath);
                // Services whose workbook path resolves to null are not watched.
                if (resolved && !localFilepaths.Contains(localFilepath))
                {
                    localFilepaths.Add(localFilepath);
                }
            }

            return localFilepaths.ToImmutableArray();
        }

        bool IsTrackable(IDataService dataService)
        {
            return dataService is ExcelDataService;
        }

        void OnFileChanged(BulkFileWatcher sender, DataEventArgs<string> args)
        {
            var filepath = args.Value;
            // Uses plain string equality, so the path carried by the event must match exactly the
            // string that GetLocalFilePath returned for the service. If nothing matches, the set
            // is empty and the fetch below selects no trackers.
            var keysToUpdate =
                _dataServices.Where(ds =>
                             {
                                 string localFilepath;
                                 return IsTrackable(ds) && TryGetLocalFilepath(ds, out localFilepath) && localFilepath == filepath;
                             })
                             .Select(ds => ds.Key)
                             .ToImmutableHashSet();

            Func<IConnectedDataServiceTracker, bool> predicate = t => keysToUpdate.Contains(t.DataService.Key);

            // CheckBeginInvoke hands the fetch to the stored dispatcher instead of running it on
            // the thread that raised the watcher event.
            _dispatcher.CheckBeginInvoke(() => { _dataServiceManager.StartFetch(predicate); });
        }

        void ParseDataServices()
        {
            var dataServices    = _dataServiceManager.GetDataServices();
            var localFilepaths = GetLocalFilePaths(dataServices);
            // Watchers are updated before the snapshot is replaced, so a change reported in
            // between is matched against the previous services.
            _bulkFileWatcher.SetFilepaths(localFilepaths);
            _dataServices = dataServices;
        }

        bool TryGetLocalFilepath(IDataService dataService, out string localFilepath)
        {
            if (!(dataService is ExcelDataService excelDataService))
            {
                throw new NotSupportedException($"Cannot get the file path for a data service of type: {dataService.GetType()}");
            }

            var address = excelDataService.Definition.Address;
            localFilepath = _fileService.GetLocalFilePath(address.Workbook.FilePath);
            // Success means the file service resolved the workbook path to a non-null local path.
            return localFilepath != null;
        }

        public void Dispose()
        {
            // Uses null-conditional calls because the tokens are only set when the flag is
            // disabled.
            _dataServiceManagerChangedToken?.Dispose();
            _fileWatcherPoolFileChangedToken?.Dispose();
        }
    }
}
