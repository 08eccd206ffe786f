/*
 * Produces, for one page object, a live list of data notifications driven by its data service
 * tracker. GetNotifications follows each project pipeline result, starting with the latest one,
 * finds the page object and takes its data source key. It keeps a tracker for that key, reusing
 * the previous tracker while the key is unchanged. Each tracker is turned into a stream of
 * notification lists, and Switch keeps only the stream of the newest tracker. A failed tracker
 * lookup produces a data error notification, and a page object without a key produces an empty
 * list.
 */
using System;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.NotificationSystem
{
    public sealed class DataServiceTrackerNotificationProvider : IDataServiceNotificationProvider
    {
        readonly IDataServiceManager _dataServiceManager;
        readonly IProjectPipeline _projectPipeline;

        public DataServiceTrackerNotificationProvider(IProjectPipeline projectPipeline, IDataServiceManager dataServiceManager)
        {
            _projectPipeline = projectPipeline;
            _dataServiceManager = dataServiceManager;
        }

        /// <summary>
        /// Scan accumulator. A null key maps to the sentinel none tracker, and a key equal to the
        /// held tracker's key returns that tracker without another lookup. Anything else asks the
        /// manager, and a lookup failure is logged and becomes an empty Maybe.
        /// </summary>
        Maybe<IDataServiceTracker> DataServiceTracker(Maybe<IDataServiceTracker> oldTracker, DataServiceKey? dataServiceKey)
        {
            if (!dataServiceKey.HasValue)
            {
                return new Maybe<IDataServiceTracker>(new NoneDataServiceTracker());
            }

            // The sentinel is excluded here because reading its DataService throws
            // NotSupportedException.
            if (oldTracker.HasValue && !(oldTracker.Value is NoneDataServiceTracker))
            {
                if (oldTracker.Value.DataService.Key == dataServiceKey)
                {
                    return oldTracker;
                }
            }

            try
            {
                var tracker = _dataServiceManager.GetTracker(dataServiceKey.Value);
                return new Maybe<IDataServiceTracker>(tracker);
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return Maybe<IDataServiceTracker>.Empty;
            }
        }

        /// <summary>
        /// Chains from the page object result to its page object, narrowed to
        /// IDataDrivenPageObject, and then to its DataSourceKey. A null result makes
        /// DataServiceTracker pick the none tracker.
        /// </summary>
        static DataServiceKey? MapDataServiceKey(Maybe<IPageObjectResult> pageObjectResult)
        {
            return pageObjectResult
                  .PipeMaybe(x => x.PageObject)
                  .As<IDataDrivenPageObject>()
                  .PipeNullable(x => x.DataSourceKey);
        }

        IObservable<ImmutableList<IPageObjectNotification>> TrackerNotifications(Maybe<IDataServiceTracker> trackerCandidate)
        {
            // No value means the tracker lookup failed, which is shown as a data error.
            if (!trackerCandidate.HasValue)
            {
                return Observable.Return(ImmutableList.Create<IPageObjectNotification>(new DataErrorPageObjectNotification()));
            }

            var dataServiceTracker = trackerCandidate.Value;

            // The sentinel and any tracker that is not connected have no state to watch, so they
            // yield a single empty list.
            if (!(dataServiceTracker is IConnectedDataServiceTracker tracker))
            {
                return Observable.Return(ImmutableList<IPageObjectNotification>.Empty);
            }

            // StartWith emits the tracker's current state at once, and each data state or error
            // message change recomputes it. An error takes precedence, so a tracker with an error
            // and new data available gives only the data error notification.
            return tracker.DataStateChanged.From().Select(_ => Unit.Default)
                             .Merge(tracker.ErrorMessageChanged.From().Select(_ => Unit.Default))
                             .StartWith(Unit.Default)
                             .Select(_ =>
                             {
                                 if (tracker.HasErrorMessage)
                                 {
                                     return ImmutableList.Create<IPageObjectNotification>(new DataErrorPageObjectNotification());
                                 }

                                 if (tracker.DataState == Data.DataState.NewDataAvailable)
                                 {
                                     return ImmutableList.Create<IPageObjectNotification>(new NewDataAvailablePageObjectNotification());
                                 }

                                 return ImmutableList<IPageObjectNotification>.Empty;
                             });
        }

        public IObservable<ImmutableList<IPageObjectNotification>> GetNotifications(PageObjectKey pageObjectKey)
        {
            return _projectPipeline
                  .StartWith(_projectPipeline.LastResult)
                  .Select(x => x.FindPageObjectResult(pageObjectKey))
                  .Select(MapDataServiceKey)
                  .Scan(Maybe<IDataServiceTracker>.Empty, DataServiceTracker)
                  .Select(TrackerNotifications)
                  .Switch();
        }

        /// <summary>
        /// Sentinel for page objects without a data source key; every member throws, so the code
        /// here only ever tests it by type.
        /// </summary>
        class NoneDataServiceTracker : IDataServiceTracker
        {
            public IDataService DataService => throw new NotSupportedException();
            public IEvent<IDataServiceTracker, EventArgs> DataServiceChanged => throw new NotSupportedException();
        }
    }
}
