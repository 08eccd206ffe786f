/*
 * Sets whether the days level of a Gantt object's date axis is shown by building a chain of nested
 * processes and handing it to the command context in a single run.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
	[VisualizeProgress]
	[TrackMetric("{7A2A0088-0D9D-4591-8BCC-B1D8B93B4BA4}")]
	public sealed class SetGanttAxisDaysGranularityCommandHandler : ICommandHandler<SetGanttAxisDaysGranularityCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisDaysGranularityCommand command, ICommandContext ctx)
		{
			// The command's Show value sits innermost, wrapped by the granularity levels and
			// structure processes under a GanttObject change.
			ctx.Run(ChangePageObjectProcess
				.Create<GanttObject>(
					command.PageObjectKey,
					new SetGanttStructureProcess(
						new SetGanttDateAxisGranularityLevelsProcess(
							new SetGanttDateAxisDaysGranularityProcess(command.Show)))));
		}
	}
}
