/*
 * Carries the key of the plot definition whose series labels
 * EnableSeriesLabelsHistoryCommandHandler turns on.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class EnableSeriesLabelsHistoryCommand
	{
		public EnableSeriesLabelsHistoryCommand(PlotDefinitionKey plotDefinitionKey)
		{
			PlotDefinitionKey = plotDefinitionKey;
		}

		public PlotDefinitionKey PlotDefinitionKey { get; }
	}
}
