/*
 * Sets whether the months level of a Gantt object's axis is shaded, passing the command's
 * ShowShade value into a nested process chain that the command context runs.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	[VisualizeProgress]
	[TrackMetric("{46D8D62C-0E88-4DC7-A9E5-9E6180BFD697}")]
	public sealed class SetGanttAxisGranularityMonthsShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityMonthsShadeCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityMonthsShadeCommand command, ICommandContext ctx)
		{
			// From outer to inner, the nesting is the GanttObject change, then the structure, then
			// the axis settings, then the shade setting.
			ctx.Run(ChangePageObjectProcess
				.Create<GanttObject>(
					command.PageObjectKey,
					new SetGanttStructureProcess(
						new SetGanttDataAxisSettingsProcess(
							new SetGanttAxisGranularityMonthsShadeProcess(command.ShowShade)))));
		}
	}
}
