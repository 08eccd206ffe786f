/*
 * Refreshes the data services behind the trackers supplied in the command, and does no fetch of
 * its own. For each tracker whose state reports new data, it runs a project visitor that swaps in
 * the tracker's checked-out data service. ReplaceDataServiceProcess is public, so
 * UpdateAllDataHistoryCommandHandler uses it too.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.DocumentModel;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class UpdateDataForTrackersHistoryCommandHandler : IHistoryCommandHandler<UpdateDataForTrackersHistoryCommand>
    {
        private readonly IProgressRecorder _progressRecorder;

        public UpdateDataForTrackersHistoryCommandHandler(IProgressRecorder progressRecorder)
        {
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
        }

        public void Execute(UpdateDataForTrackersHistoryCommand command, IHistoryCommandContext ctx)
        {
            using (var progressRecording = _progressRecorder.Record())
            {
                var trackers = command.Trackers;

                var i = 0d;

                foreach (var tracker in trackers)
                {
                    if (tracker.DataState == DataState.NewDataAvailable)
                    {
                        ctx.Run(new ReplaceDataServiceProcess(tracker.WithCheckedOutData()));
                    }

                    i += 1d;
                    var percent = i / trackers.Length;

                    // Reports run from above 1 up to 1.5 of a 1.5 total. For 2 trackers they are
                    // 1.25 and then 1.5, and an empty array reports nothing.
                    progressRecording.Report(1d + percent * 0.5, 1.5);
                }
            }
        }

        [UsedImplicitly]
        public sealed class ReplaceDataServiceProcess : ProjectVisitorProcess
        {
            private readonly IDataService _dataService;

            public ReplaceDataServiceProcess(IDataService dataService)
            {
                _dataService = dataService;
            }

            [NotNull]
            protected override IDataService VisitDataService(IDataService dataService)
            {
                // Only a data service whose key matches the replacement's key is swapped, and
                // every other service comes back unchanged. The replacement keeps the same key, so
                // page objects that point at it stay bound.
                if (dataService.Key != _dataService.Key)
                {
                    return dataService;
                }

                return _dataService;
            }
        }
    }
}
