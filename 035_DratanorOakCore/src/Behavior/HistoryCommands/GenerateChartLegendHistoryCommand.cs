/*
 * Carries the key of the plot definition for which GenerateChartLegendHistoryCommandHandler builds
 * a legend.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class GenerateChartLegendHistoryCommand
	{
		public GenerateChartLegendHistoryCommand(PlotDefinitionKey plotDefinitionKey)
		{
			PlotDefinitionKey = plotDefinitionKey;
		}

		public PlotDefinitionKey PlotDefinitionKey { get; }
	}
}
