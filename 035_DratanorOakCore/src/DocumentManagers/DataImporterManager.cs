/*
 * Routes fetch requests for connected data service trackers to an importer chosen by the tracker's
 * data service type. Excel trackers go to the injected Excel importer and random trackers go to a
 * shared static random importer. The single-tracker FetchAsync dispatches one tracker and rejects
 * other types. The batch Fetch splits the array by type, starts both importers together and polls
 * until both finish, reporting progress as it goes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.DocumentManagers
{
    public sealed class DataImporterManager : IDataImporterManager
    {
        static readonly RandomDataImporter s_randomDataImporter = new RandomDataImporter();
        readonly IExcelDataImporter        _excelDataImporter;

        public DataImporterManager(IExcelDataImporter excelDataImporter)
        {
            _excelDataImporter = excelDataImporter ?? throw new ArgumentNullException(nameof(excelDataImporter));
        }

        [Obsolete("The excel importer should be exposed differently. This is now used to get direct access to fetching without trackers, but this should not be the responsibility of the data importer manager to delegate")]
        public IExcelDataImporter ExcelDataImporter => _excelDataImporter;

        /// <summary>
        /// Matches the exact closed generic tracker type, so trackers of any other type are left
        /// out.
        /// </summary>
        ImmutableArray<ConnectedDataServiceTracker<TDataService>> GetTrackersOfType<TDataService>(ImmutableArray<IConnectedDataServiceTracker> trackers)
            where TDataService : class, IConnectedDataService
        {
            return trackers.OfType<ConnectedDataServiceTracker<TDataService>>().ToImmutableArray();
        }

        public async Task FetchAsync(IConnectedDataServiceTracker tracker, CancellationToken cancellationToken)
        {
            if (tracker == null)
            {
                throw new ArgumentNullException(nameof(tracker));
            }

            // The type patterns check the closed generic type, so a tracker for any other service
            // type falls through to the NotSupportedException.
            if (tracker is ConnectedDataServiceTracker<ExcelDataService> excelDataServiceTracker)
            {
                await _excelDataImporter.FetchAsync(excelDataServiceTracker, cancellationToken);
                return;
            }

            if (tracker is ConnectedDataServiceTracker<RandomDataService> randomDataServiceTracker)
            {
                s_randomDataImporter.Fetch(randomDataServiceTracker);
                return;
            }

            throw new NotSupportedException($"Unrecognized tracker: [{tracker.GetType()}]");
        }

        public async Task Fetch(ImmutableArray<IConnectedDataServiceTracker> trackers, Action<double> progress, CancellationToken cancellationToken)
        {
            if (trackers.Length == 0)
            {
                return;
            }

            var tasks = new List<Task>();

            // Both importers are started even when their filtered arrays are empty. Trackers of
            // other types are not fetched here, but they still count in the progress ratio below.
            var excelDataServiceTrackers  = GetTrackersOfType<ExcelDataService>(trackers);
            var excelDataServiceTask      = _excelDataImporter.FetchAsync(excelDataServiceTrackers, cancellationToken);
            tasks.Add(excelDataServiceTask);

            var randomDataServiceTrackers = GetTrackersOfType<RandomDataService>(trackers);
            var randomDataServiceTask     = s_randomDataImporter.Fetch(randomDataServiceTrackers);
            tasks.Add(randomDataServiceTask);

            if (tasks.Count == 0)
            {
                return;
            }

            var task = Task.WhenAll(tasks);

            // Polls every 100 ms and reports progress as the share of all given trackers that are
            // not currently fetching; for example, 3 of 4 idle reports 0.75. If the combined task
            // is already complete when first checked, progress is never called.
            while (!task.IsCompleted)
            {
                await Task.Delay(100);
                progress((double) trackers.Count(x => !x.IsFetching) / trackers.Length);
            }

            // Awaiting the completed WhenAll task rethrows any importer failure or cancellation to
            // the caller.
            await task;
        }

        /// <summary>
        ///     executes fetch and returns result without notifying client of progress
        /// </summary>
        public Task Fetch(ImmutableArray<IConnectedDataServiceTracker> trackers, CancellationToken cancellationToken)
        {
            // Supplies a no-op progress callback to the polling overload.
            return Fetch(trackers, v => { }, cancellationToken);
        }
    }
}
