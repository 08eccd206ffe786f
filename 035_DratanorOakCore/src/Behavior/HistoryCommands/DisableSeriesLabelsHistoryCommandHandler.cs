/*
 * Disables series labels by running DisableSeriesLabelsProcess scoped, through
 * ChangePlotDefinitionProcess, to the plot definition named by the command.
 */
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DisableSeriesLabelsHistoryCommandHandler : IHistoryCommandHandler<DisableSeriesLabelsHistoryCommand>
	{
		public void Execute(DisableSeriesLabelsHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new DisableSeriesLabelsProcess()));
		}
	}
}
