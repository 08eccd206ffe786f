/*
 * Moves the Excel data services behind the given trackers to a new file path, then refetches data
 * for all the trackers, reporting both stages in one progress recording. Trackers that share a
 * data service key are collapsed, so each service is changed once, and services that are not Excel
 * are passed over. The first half of the scale follows the services changed, and the second half
 * maps the importer's fetch progress.
 */
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System.Threading;
using System.Linq;
using System;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    [VisualizeProgress]
    [TrackMetric("e380ee5a-eb1c-4a21-8ce8-d4d4c351a950")]
    public sealed class ChangeExcelDataServiceFilePathCommandHandler :
        ICommandHandler<ChangeExcelDataServiceFilePathCommand, ICommandContext>
    {
        private readonly IDataImporterManager _dataImporterManager;
        private readonly IProgressRecorder _progressRecorder;

        public ChangeExcelDataServiceFilePathCommandHandler(IProgressRecorder progressRecorder, IDataImporterManager dataImporterManager)
        {
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
            _dataImporterManager = dataImporterManager ?? throw new ArgumentNullException(nameof(dataImporterManager));
        }

        public void Execute(ChangeExcelDataServiceFilePathCommand command, ICommandContext ctx)
        {
            using var recording = _progressRecorder.Record();

            var distinctiveDataServices = command.Trackers.Select(x => x.DataService).Distinct(x => x.Key);

            var progress = 0.0;
            foreach (var dataService in distinctiveDataServices)
            {
                if (dataService is ExcelDataService s)
                {
                    ctx.Run(new ChangeDataServiceProcess(dataService.Key, new ChangeExcelDataServiceFilePathProcess(command.NewFilePath, s)));
                    progress++;
                    // The divisor counts every distinct service, Excel or not; e.g. with two Excel
                    // and two other services, the last report is 0.5 × 2/4 = 0.25.
                    var currentProgress = progress / distinctiveDataServices.Count();
                    recording.Report(0.5 * currentProgress, 1.0);
                }
            }

            Action<double> perDataserviceProgress = x =>
            {
                // Fetch progress x from 0 to 1 becomes 0.5 to 1.0; e.g. x = 0.4 reports 0.7.
                recording.Report(0.5 + x * 0.5, 1.0);
            };

            Async.RunSync(() => _dataImporterManager.Fetch(command.Trackers, perDataserviceProgress, CancellationToken.None));
        }
    }
}
