/*
 * Contract for looking up data services and their trackers by key, starting or cancelling fetches,
 * and announcing changes to the set of data services through DataServicesChanged. FindTracker
 * returns a Maybe, while GetTracker returns a tracker directly.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.DocumentManagers
{
    public interface IDataServiceManager
    {
        IEvent<DataServiceManager, EventArgs> DataServicesChanged { get; }

        void CancelFetch(IConnectedDataServiceTracker tracker);

        Maybe<IDataServiceTracker> FindTracker(DataServiceKey dataServiceKey);

        IDataService GetDataService(DataServiceKey dataServiceKey);

        IDataServiceTracker GetTracker(DataServiceKey dataServiceKey);

        ImmutableArray<IDataServiceTracker> GetTrackers();

        void StartFetchAll();

        void StartFetch(IConnectedDataServiceTracker tracker);
    }
}
