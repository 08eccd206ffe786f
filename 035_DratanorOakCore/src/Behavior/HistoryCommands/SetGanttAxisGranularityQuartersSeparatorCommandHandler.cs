/*
 * Sets whether the quarters level of a Gantt object's axis draws a separator by handing a nested
 * process chain to the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	[VisualizeProgress]
	[TrackMetric("{860383A9-F55C-4288-B6BC-EF3CC955BE17}")]
	public sealed class SetGanttAxisGranularityQuartersSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityQuartersSeparatorCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityQuartersSeparatorCommand command, ICommandContext ctx)
		{
			// Only the innermost process carries the command's value; the outer layers select the
			// GanttObject, its structure and its axis settings.
			ctx.Run(ChangePageObjectProcess
				.Create<GanttObject>(
					command.PageObjectKey,
					new SetGanttStructureProcess(
						new SetGanttDataAxisSettingsProcess(
							new SetGanttAxisGranularityQuartersSeparatorProcess(command.ShowSeparator)))));
		}
	}
}
