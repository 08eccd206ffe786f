/*
 * Handles a command that switches the year level of a Gantt object's date axis. The handler reads
 * the command's PageObjectKey and Show flag and runs them through the context as one nested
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
	[TrackMetric("{686BB782-7209-424E-BDC8-633BEB161E3D}")]
	public sealed class SetGanttAxisYearGranularityCommandHandler : ICommandHandler<SetGanttAxisYearGranularityCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisYearGranularityCommand command, ICommandContext ctx)
		{
			// The innermost process gets the Show flag. The data axis settings, structure and page
			// object processes wrap it outward, and the context runs it as a single call.
			ctx.Run(ChangePageObjectProcess.Create<GanttObject>(
				command.PageObjectKey, new SetGanttStructureProcess(
					new SetGanttDataAxisSettingsProcess(
						new SetGanttDateAxisYearGranularityProcess(
							command.Show))
					)));
		}
	}
}
