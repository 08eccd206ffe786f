/*
 * Fetches data for every tracker in the command by waiting synchronously on the data importer
 * manager, with no cancellation, and forwards the importer's progress into one progress recording.
 */
using Dratanor.Analytics;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.DocumentManagers;
using System;
using System.Threading;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [VisualizeProgress]
    [TrackMetric("518f5f3e-a57e-4cea-9a50-21800ca69c76")]
    public sealed class FetchDataForTrackersCommandHandler :
        ICommandHandler<FetchDataForTrackersCommand, ICommandContext>
    {
        private readonly IDataImporterManager _dataImporterManager;
        private readonly IProgressRecorder _progressRecorder;

        public FetchDataForTrackersCommandHandler(IProgressRecorder progressRecorder, IDataImporterManager dataImporterManager)
        {
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
            _dataImporterManager = dataImporterManager ?? throw new ArgumentNullException(nameof(dataImporterManager));
        }

        public void Execute(FetchDataForTrackersCommand command, ICommandContext ctx)
        {
            using var recording = _progressRecorder.Record();

            Action<double> perDataserviceProgress = x =>
            {
                // Against a total of 1.50, x = 1 marks 1/1.5 ≈ 67%; the remaining span from 1.0 to
                // 1.5 is the one UpdateDataForTrackersCommandHandler reports into.
                recording.Report(x, 1.50);
            };

            Async.RunSync(() => _dataImporterManager.Fetch(command.Trackers, perDataserviceProgress, CancellationToken.None));
        }
    }
}
