/*
 * Handles a command that turns the weeks separator on a Gantt object's date axis on or off. The
 * handler reads the command's PageObjectKey and ShowSeparator and runs them through the context as
 * a single nested process.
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
	[TrackMetric("{FD7AB3A1-0A66-42D2-86ED-FE1CD0F005D6}")]
	public sealed class SetGanttAxisGranularityWeeksSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityWeeksSeparatorCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityWeeksSeparatorCommand command, ICommandContext ctx)
		{
			// The processes nest from the outside in: the page object change wraps the structure
			// change, that wraps the data axis settings change, and the innermost process holds
			// only the separator flag.
			ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
				command.PageObjectKey, new SetGanttStructureProcess(
					new SetGanttDataAxisSettingsProcess(
						new SetGanttAxisGranularityWeeksSeparatorProcess(
							command.ShowSeparator))
					)));
		}
	}
}
