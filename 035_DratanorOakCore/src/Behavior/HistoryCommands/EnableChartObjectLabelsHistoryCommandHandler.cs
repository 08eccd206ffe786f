using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class EnableChartObjectLabelsHistoryCommandHandler : IHistoryCommandHandler<EnableChartObjectLabelsHistoryCommand>
	{
		/// <summary>
		/// Forwards the key to EnableChartObjectLabelsProcess and runs it through the history
		/// context.
		/// </summary>
		public void Execute(EnableChartObjectLabelsHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new EnableChartObjectLabelsProcess(command.PageObjectKey));
		}
	}
}
