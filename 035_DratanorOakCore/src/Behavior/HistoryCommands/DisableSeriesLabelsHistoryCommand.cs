/*
 * Immutable request holding the key of the plot definition whose series labels are disabled.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DisableSeriesLabelsHistoryCommand
	{
		public DisableSeriesLabelsHistoryCommand(PlotDefinitionKey plotDefinitionKey)
		{
			PlotDefinitionKey = plotDefinitionKey;
		}

		public PlotDefinitionKey PlotDefinitionKey { get; }
	}
}
