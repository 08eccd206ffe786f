/*
 * Fetches data for the command's trackers synchronously while reporting progress. Execute opens a
 * progress recording and blocks on the importer's asynchronous Fetch through Async.RunSync,
 * passing no cancellation. The using block disposes the recording when the fetch returns or
 * throws, and no project process is run.
 */
using System;
using System.Threading;
using Dratanor.Library.Asynchronous;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class FetchDataForTrackersHistoryCommandHandler : IHistoryCommandHandler<FetchDataForTrackersHistoryCommand>
	{
		private readonly IProgressRecorder _progressRecorder;

		public FetchDataForTrackersHistoryCommandHandler(IProgressRecorder progressRecorder)
		{
			_progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
		}

		public void Execute(FetchDataForTrackersHistoryCommand command, IHistoryCommandContext ctx)
		{
			using (IProgressRecording prog = _progressRecorder.Record())
			{
				void progress(double x) => prog.Report(x, 1.5);
				Async.RunSync(() => command.DataImporter.Fetch(command.Trackers, progress, CancellationToken.None));
			}
		}
	}
}
