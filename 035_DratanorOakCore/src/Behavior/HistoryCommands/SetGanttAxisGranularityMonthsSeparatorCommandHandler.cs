/*
 * Sets whether the months level of a Gantt object's axis draws a separator, running a nested
 * process chain through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	[VisualizeProgress]
	[TrackMetric("{A1601982-1AAC-4F1B-9027-58812F08D59E}")]
	public sealed class SetGanttAxisGranularityMonthsSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityMonthsSeparatorCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityMonthsSeparatorCommand command, ICommandContext ctx)
		{
			// Unlike the days handlers, the middle layer here is SetGanttDataAxisSettingsProcess
			// rather than SetGanttDateAxisGranularityLevelsProcess.
			ctx.Run(ChangePageObjectProcess
				.Create<GanttObject>(
					command.PageObjectKey,
					new SetGanttStructureProcess(
						new SetGanttDataAxisSettingsProcess(
							new SetGanttAxisGranularityMonthsSeparatorProcess(command.ShowSeparator)))));
		}
	}
}
