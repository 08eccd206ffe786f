/*
 * Handles a command that sets whether weeks are shaded on a Gantt object's date axis. The handler
 * reads the command's PageObjectKey and ShowShade and runs them through the context as one nested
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
	[TrackMetric("{A27D637C-EF33-4D89-B322-51EC35BC6CB2}")]
	public sealed class SetGanttAxisGranularityWeeksShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityWeeksShadeCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityWeeksShadeCommand command, ICommandContext ctx)
		{
			// Same nesting as the other axis handlers. Only the innermost process differs, and it
			// receives the ShowShade flag unchanged. The page object key is used only by the outer
			// ChangePageObjectProcess.
			ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
				command.PageObjectKey, new SetGanttStructureProcess(
					new SetGanttDataAxisSettingsProcess(
						new SetGanttAxisGranularityWeeksShadeProcess(
							command.ShowShade))
					)));
		}
	}
}
