using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class GenerateChartLegendHistoryCommandHandler : IHistoryCommandHandler<GenerateChartLegendHistoryCommand>
	{
		public void Execute(GenerateChartLegendHistoryCommand command, IHistoryCommandContext ctx)
		{
			// GenerateChartLegendProcess runs as one step in the history context.
			ctx.Run(new GenerateChartLegendProcess(command.PlotDefinitionKey));
		}
	}
}
