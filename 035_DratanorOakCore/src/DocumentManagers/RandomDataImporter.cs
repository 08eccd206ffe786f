/*
 * Fills random-data trackers with newly generated data, timestamped with the current UTC time, and
 * does all its work synchronously. The per-tracker Fetch opens the tracker's fetching report,
 * reads data, and passes both to ReportNewData; the array overload loops over that method and
 * returns a task that is already complete.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.DocumentManagers
{
    public sealed class RandomDataImporter
    {
        /// <summary>
        /// One shared completed task, so the array overload never creates a new one.
        /// </summary>
        private static readonly Task s_finishedTask = Task.FromResult(true);

        private static readonly RandomDataReader s_reader = new RandomDataReader();

        internal ExternalData Fetch()
        {
            var data = s_reader.Read();
            return new ExternalData(data.ToDenseDataStorage(), System.DateTime.UtcNow);
        }

        public Task Fetch(ImmutableArray<ConnectedDataServiceTracker<Dratanor.Data.DataServices.RandomDataService>> trackers)
        {
            foreach (var tracker in trackers)
            {
                Fetch(tracker);
            }

            return s_finishedTask;
        }

        public void Fetch(ConnectedDataServiceTracker<Dratanor.Data.DataServices.RandomDataService> tracker)
        {
            if (tracker == null)
            {
                throw new System.ArgumentNullException(nameof(tracker));
            }

#pragma warning disable CA2000 // Dispose objects before losing scope
            // The fetching handle is disposed when the method ends, after ReportNewData has
            // received it.
            using var fetching = tracker.ReportFetching();
#pragma warning restore CA2000 // Dispose objects before losing scope
            var data = Fetch();
            tracker.ReportNewData(data, fetching);
        }
    }
}
