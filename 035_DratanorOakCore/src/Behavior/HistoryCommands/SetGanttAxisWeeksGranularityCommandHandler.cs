/*
 * Handles a command that switches the weeks level of a Gantt object's date axis. The handler reads
 * the command's PageObjectKey and Show flag and runs them through the context as one nested
 * process.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	[VisualizeProgress]
	[TrackMetric("{29F406F9-F659-4660-BE83-3DC34201BC53}")]
	public sealed class SetGanttAxisWeeksGranularityCommandHandler : ICommandHandler<SetGanttAxisWeeksGranularityCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisWeeksGranularityCommand command, ICommandContext ctx)
		{
			// The Show flag passes unchanged to SetGanttDateAxisWeeksGranularityProcess. That
			// process is wrapped in the data axis settings, structure and page object processes,
			// in that order.
			ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
				command.PageObjectKey, new SetGanttStructureProcess(
					new SetGanttDataAxisSettingsProcess(
						new SetGanttDateAxisWeeksGranularityProcess(
							command.Show))
					)));
		}
	}
}
