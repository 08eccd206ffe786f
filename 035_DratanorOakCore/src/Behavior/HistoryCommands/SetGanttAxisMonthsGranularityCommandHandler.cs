/*
 * Sets whether the months level of a Gantt object's axis is shown; the command's Show value goes
 * into the innermost of a process chain that the command context runs.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	[VisualizeProgress]
	[TrackMetric("{E3ACAE8C-21BD-4D0A-9E58-2ECC5FDFF854}")]
	public sealed class SetGanttAxisMonthsGranularityCommandHandler : ICommandHandler<SetGanttAxisMonthsGranularityCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisMonthsGranularityCommand command, ICommandContext ctx)
		{
			// Wraps through SetGanttDataAxisSettingsProcess, as the other months and quarters
			// handlers do.
			ctx.Run(ChangePageObjectProcess
				.Create<GanttObject>(
					command.PageObjectKey,
					new SetGanttStructureProcess(
						new SetGanttDataAxisSettingsProcess(
							new SetGanttDateAxisMonthsGranularityProcess(command.Show)))));
		}
	}
}
