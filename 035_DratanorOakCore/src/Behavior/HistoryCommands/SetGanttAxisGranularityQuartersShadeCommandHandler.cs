/*
 * Sets whether the quarters level of a Gantt object's axis is shaded, running a nested process
 * chain through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	[VisualizeProgress]
	[TrackMetric("{5833D185-EFBC-4181-AB73-99AF45EDABA8}")]
	public sealed class SetGanttAxisGranularityQuartersShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityQuartersShadeCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityQuartersShadeCommand command, ICommandContext ctx)
		{
			// Built the same way as the quarters separator handler, with the shade process
			// innermost.
			ctx.Run(ChangePageObjectProcess
				.Create<GanttObject>(
					command.PageObjectKey,
					new SetGanttStructureProcess(
						new SetGanttDataAxisSettingsProcess(
							new SetGanttAxisGranularityQuartersShadeProcess(command.ShowShade)))));
		}
	}
}
