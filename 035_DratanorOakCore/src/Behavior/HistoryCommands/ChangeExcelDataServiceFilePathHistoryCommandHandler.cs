/*
 * Repoints the Excel data services behind the command's trackers to a new file and then refetches
 * their data, all inside one progress recording. Data services are taken from the trackers and
 * deduplicated by key, and any that are not Excel services are skipped. The path changes fill the
 * first half of the progress range and the data fetch fills the second.
 */
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System;
using System.Linq;
using System.Threading;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeExcelDataServiceFilePathHistoryCommandHandler : IHistoryCommandHandler<ChangeExcelDataServiceFilePathHistoryCommand>
    {
        private readonly IProgressRecorder _progressRecorder;

        public ChangeExcelDataServiceFilePathHistoryCommandHandler(IProgressRecorder progressRecorder)
        {
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
        }

        public void Execute(ChangeExcelDataServiceFilePathHistoryCommand command, IHistoryCommandContext ctx)
        {
            // The recording stays open until the fetch at the end has finished.
            using (IProgressRecording recording = _progressRecorder.Record())
            {
                // Several trackers can share a service; deduplicating by key changes each service
                // only once.
                var dataServices = command.Trackers.Select(x => x.DataService).Distinct(x => x.Key);
                double current = 0;
                
                foreach (var dataService in dataServices)
                {
                    if (!(dataService is Data.DataServices.ExcelDataService excelDataService))
                        continue;

                    // Each Excel service is changed through its key in the context, with the
                    // file-path process nested inside.
                    ctx.Run(new ChangeDataServiceProcess(dataService.Key,
                        new ChangeExcelDataServiceFilePathProcess(command.NewFilePath, excelDataService)));

                    ++current;
                    // The divisor counts all distinct services, skipped ones included. With 4
                    // services of which 2 are Excel, progress reaches only 0.5 × 2/4 = 0.25 before
                    // the fetch starts.
                    double recorded = 0.5 * (current / dataServices.Count());
                    recording.Report(recorded, 1);
                }

                void Progress(double x)
                {
                    // Maps fetch progress x from 0..1 onto 0.5..1; for example, x = 0.4 reports
                    // 0.7.
                    recording.Report(0.5 + (x * 0.50), 1);
                }

                // The fetch blocks until done, cannot be cancelled, and covers every tracker, not
                // only those whose service was changed.
                Async.RunSync(() => command.DataImporter.Fetch(command.Trackers, Progress, CancellationToken.None));
            }
        }
    }
}
