/*
 * Deletes chart legends by running DeleteChartLegendsProcess on the context with the command's
 * plot definition key.
 */
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteChartLegendsHistoryCommandHandler : IHistoryCommandHandler<DeleteChartLegendsHistoryCommand>
	{
		public void Execute(DeleteChartLegendsHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new DeleteChartLegendsProcess(command.PlotKey));
		}
	}
}
