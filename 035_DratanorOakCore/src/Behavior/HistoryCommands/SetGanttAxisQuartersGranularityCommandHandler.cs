/*
 * Handles a command that switches the quarters level of a Gantt object's date axis. The handler
 * reads the command's PageObjectKey and Show flag and runs them through the context as one nested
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
	[TrackMetric("{4D8F3454-D36B-48E7-A446-1BAB95B15E23}")]
	public sealed class SetGanttAxisQuartersGranularityCommandHandler : ICommandHandler<SetGanttAxisQuartersGranularityCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisQuartersGranularityCommand command, ICommandContext ctx)
		{
			// The Show flag goes to SetGanttDateAxisQuartersGranularityProcess, which is nested
			// inside the data axis settings, structure and page object processes. The handler
			// itself adds no checks or branching.
			ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
				command.PageObjectKey, new SetGanttStructureProcess(
					new SetGanttDataAxisSettingsProcess(
						new SetGanttDateAxisQuartersGranularityProcess(
							command.Show))
					)));
		}
	}
}
