/*
 * Immutable request holding the key of the plot definition whose chart legends are deleted.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteChartLegendsHistoryCommand
	{
		public DeleteChartLegendsHistoryCommand(PlotDefinitionKey plotKey)
		{
			PlotKey = plotKey;
		}

		public PlotDefinitionKey PlotKey { get; }
	}
}
