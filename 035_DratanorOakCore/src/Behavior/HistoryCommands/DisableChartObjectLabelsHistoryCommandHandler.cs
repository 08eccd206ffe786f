/*
 * Disables chart object labels for either context type: both Execute overloads run
 * DisableChartObjectLabelsProcess with the command's page object key.
 */
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DisableChartObjectLabelsHistoryCommandHandler : IHistoryCommandHandler<DisableChartObjectLabelsHistoryCommand>, ICommandHandler<DisableChartObjectLabelsHistoryCommand, ICommandContext>
	{
		public void Execute(DisableChartObjectLabelsHistoryCommand command, IHistoryCommandContext ctx)
		{
			// The cast to IProjectProcess selects the Run overload that takes a project process.
			ctx.Run((IProjectProcess)new DisableChartObjectLabelsProcess(command.PageObjectKey));
		}

		public void Execute(DisableChartObjectLabelsHistoryCommand command, ICommandContext ctx) =>
			ctx.Run(new DisableChartObjectLabelsProcess(command.PageObjectKey));
	}
}
