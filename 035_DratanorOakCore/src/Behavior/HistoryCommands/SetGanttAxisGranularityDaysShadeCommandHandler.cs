/*
 * Sets whether the days level of a Gantt object's date axis is shaded, passing the command's
 * ShowShade value into the innermost of a process chain run by the command context.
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
	[TrackMetric("{4C22EA40-3AE8-444C-905C-835F5D4E7E26}")]
	public sealed class SetGanttAxisGranularityDaysShadeCommandHandler : ICommandHandler<SetGanttAxisGranularityDaysShadeCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityDaysShadeCommand command, ICommandContext ctx)
		{
			// The page object key selects which GanttObject the change targets.
			ctx.Run(ChangePageObjectProcess
				.Create<GanttObject>(
					command.PageObjectKey,
					new SetGanttStructureProcess(
						new SetGanttDateAxisGranularityLevelsProcess(
							new SetGanttAxisGranularityDaysShadeProcess(command.ShowShade)))));
		}
	}
}
