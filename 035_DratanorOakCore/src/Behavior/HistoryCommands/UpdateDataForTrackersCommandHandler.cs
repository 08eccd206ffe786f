/*
 * Applies pending data to the project. For each tracker whose state is NewDataAvailable, it checks
 * out that data and runs a project visitor process that swaps in the checked-out service wherever
 * the key matches. Progress advances once per tracker, whether or not it had new data, and fills
 * the span 1.0 to 1.5 of a 1.5 total.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [VisualizeProgress]
    [TrackMetric("ae160b29-8e08-4a8d-8cd7-c8c1fce66765")]
    public sealed class UpdateDataForTrackersCommandHandler :
        ICommandHandler<UpdateDataForTrackersCommand, ICommandContext>
    {
        private readonly IProgressRecorder _progressRecorder;

        public UpdateDataForTrackersCommandHandler(IProgressRecorder progressRecorder)
        {
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
        }

        public void Execute(UpdateDataForTrackersCommand command, ICommandContext ctx)
        {
            using var recording = _progressRecorder.Record();

            var trackers = command.Trackers;

            var progress = 0.0;
            foreach (var tracker in trackers)
            {
                if (tracker.DataState == DataState.NewDataAvailable)
                {
                    ctx.Run(new ReplaceDataServiceProcess(tracker.WithCheckedOutData()));
                }

                progress++;
                var currentProgress = progress / trackers.Length;
                // E.g. with 4 trackers, the second reports 1.0 + 0.5 × 0.5 = 1.25 of 1.5; an empty
                // array skips the loop, so nothing is reported.
                recording.Report(1.0 + currentProgress * 0.5, 1.50);
            }
        }

        /// <summary>
        /// Created once per tracker with new data and run through ctx.Run; it holds the one
        /// replacement service.
        /// </summary>
        public sealed class ReplaceDataServiceProcess : ProjectVisitorProcess
        {
            /// <summary>
            /// Keeps track of which dataservice to replace.
            /// </summary>
            private readonly Dratanor.Data.DataServices.IDataService _dataService;

            public ReplaceDataServiceProcess(Dratanor.Data.DataServices.IDataService dataService)
            {
                _dataService = dataService;
            }

            protected override Dratanor.Data.DataServices.IDataService VisitDataService(Dratanor.Data.DataServices.IDataService dataService)
            {
                // Only replace the dataservice if the keys are equal
                return dataService.Key != _dataService.Key ? dataService : _dataService;
            }
        }
    }
}
