/*
 * Refreshes every connected data service in the session. Execute collects the connected trackers
 * and fetches them all synchronously through the data importer manager. It then replaces each data
 * service whose tracker reports new data with that tracker's checked-out data, reusing the replace
 * process from UpdateDataForTrackersHistoryCommandHandler.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class UpdateAllDataHistoryCommandHandler : IHistoryCommandHandler<UpdateAllDataHistoryCommand>
    {
        private readonly IProgressRecorder _progressRecorder;

        public UpdateAllDataHistoryCommandHandler(IProgressRecorder progressRecorder)
        {
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
        }

        public void Execute(UpdateAllDataHistoryCommand command, IHistoryCommandContext ctx)
        {
            using (var progressRecording = _progressRecorder.Record())
            {
                // Progress is reported against a total of 1.5. The fetch phase reports through
                // this callback, and the loop below fills in the last 0.5.
                Action<double> progress = x => progressRecording.Report(x, 1.5);

                var dataServiceManager = command.UIManager.Session.ManagerHub.DataServiceManager;
                var dataImporterManager = command.UIManager.Session.ManagerHub.DataImporterManager;

                var trackers = dataServiceManager.GetTrackers()
                    .OfType<IConnectedDataServiceTracker>()
                    .ToImmutableArray();

                Async.RunSync(() => dataImporterManager.Fetch(trackers, progress, CancellationToken.None));

                var i = 0d;

                foreach (var tracker in trackers)
                {
                    if (tracker.DataState == DataState.NewDataAvailable)
                    {
                        ctx.Run(new UpdateDataForTrackersHistoryCommandHandler.ReplaceDataServiceProcess(tracker.WithCheckedOutData()));
                    }

                    // Example: with 4 trackers the second pass gives a percent of 0.5 and reports
                    // 1.25 of 1.5, and the last pass reports 1.5. With no trackers the loop never
                    // runs, so the division by Length never happens.
                    i += 1d;
                    var percent = i / trackers.Length;

                    progressRecording.Report(1d + percent * 0.5, 1.5);
                }
            }
        }
    }
}
