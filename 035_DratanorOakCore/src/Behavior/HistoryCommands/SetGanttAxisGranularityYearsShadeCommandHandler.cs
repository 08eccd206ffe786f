/*
 * Handles a command that sets whether years are shaded on a Gantt object's date axis. The handler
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
	[TrackMetric("{740FD446-C028-4291-AB62-BE0F307253E4}")]
	public sealed class SetGanttAxisGranularityYearsShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityYearsShadeCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityYearsShadeCommand command, ICommandContext ctx)
		{
			// The ShowShade flag reaches only the innermost process. The outer processes take
			// nothing from the command except the page object key given to
			// ChangePageObjectProcess.Create.
			ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
				command.PageObjectKey, new SetGanttStructureProcess(
					new SetGanttDataAxisSettingsProcess(
						new SetGanttAxisGranularityYearsShadeProcess(
							command.ShowShade))
					)));
		}
	}
}
