using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	/// <summary>
	/// Runs the label disabling process for one chart object.
	/// </summary>
	public sealed class DisableChartObjectLabelsHistoryCommandHandler : IHistoryCommandHandler<DisableChartObjectLabelsHistoryCommand>
	{
		public void Execute(DisableChartObjectLabelsHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new DisableChartObjectLabelsProcess(command.PageObjectKey));
		}
	}
}
