/*
 * Handles the same command through both the history context and the plain command context. In each
 * case it builds an EnableChartObjectLabelsProcess from the command's page object key.
 */
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class EnableChartObjectLabelsHistoryCommandHandler : IHistoryCommandHandler<EnableChartObjectLabelsHistoryCommand>, ICommandHandler<EnableChartObjectLabelsHistoryCommand, ICommandContext>
	{
		public void Execute(EnableChartObjectLabelsHistoryCommand command, IHistoryCommandContext ctx)
		{
			// The cast selects the history context's Run overload that takes a project process.
			ctx.Run((IProjectProcess)new EnableChartObjectLabelsProcess(command.PageObjectKey));
		}

		public void Execute(EnableChartObjectLabelsHistoryCommand command, ICommandContext ctx) =>
			ctx.Run(new EnableChartObjectLabelsProcess(command.PageObjectKey));
	}
}
