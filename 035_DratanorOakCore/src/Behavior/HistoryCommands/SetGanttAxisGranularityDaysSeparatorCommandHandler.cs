/*
 * Sets whether the days level of a Gantt object's date axis draws a separator by wrapping the
 * command's value in nested processes that the command context runs in one call.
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
	[TrackMetric("{F8F0AD72-C7FC-4E44-9132-B035A6DFE2E4}")]
	public sealed class SetGanttAxisGranularityDaysSeparatorCommandHandler : ICommandHandler<SetGanttAxisGranularityDaysSeparatorCommand, ICommandContext>
	{
		public void Execute(SetGanttAxisGranularityDaysSeparatorCommand command, ICommandContext ctx)
		{
			// Same nesting as the days granularity handler; only the innermost process differs.
			ctx.Run(ChangePageObjectProcess
				.Create<GanttObject>(
					command.PageObjectKey,
					new SetGanttStructureProcess(
						new SetGanttDateAxisGranularityLevelsProcess(
							new SetGanttAxisGranularityDaysSeparatorProcess(command.ShowSeparator)))));
		}
	}
}
