/*
 * Enables series labels on one plot definition. It wraps an EnableSeriesLabelsProcess in a
 * ChangePlotDefinitionProcess, which applies it to the definition with the command's key.
 */
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class EnableSeriesLabelsHistoryCommandHandler : IHistoryCommandHandler<EnableSeriesLabelsHistoryCommand>
	{
		public void Execute(EnableSeriesLabelsHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new EnableSeriesLabelsProcess()));
		}
	}
}
