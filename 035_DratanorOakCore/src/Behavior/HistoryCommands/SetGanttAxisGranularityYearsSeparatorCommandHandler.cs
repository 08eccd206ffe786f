/*
 * Handles a command that turns the years separator on a Gantt object's date axis on or off. The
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
	[TrackMetric("{BDEA334A-1BA8-4576-A301-D235778C2901}")]
	public sealed class SetGanttAxisGranularityYearsSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityYearsSeparatorCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityYearsSeparatorCommand command, ICommandContext ctx)
		{
			// The years separator process sits innermost, inside the data axis settings, structure
			// and page object processes. The handler runs only one process, so the whole nested
			// change goes through the context in one call.
			ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
				command.PageObjectKey, new SetGanttStructureProcess(
					new SetGanttDataAxisSettingsProcess(
						new SetGanttAxisGranularityYearsSeparatorProcess(
							command.ShowSeparator))
					)));
		}
	}
}
