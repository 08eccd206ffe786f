/*
 * Carries the value axis to hide and the key of the plot definition that owns it.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class HideValueAxisHistoryCommand
	{
		public HideValueAxisHistoryCommand(ValueAxisKey valueAxisKey, PlotDefinitionKey plotDefinitionKey)
		{
			ValueAxisKey = valueAxisKey;
			PlotDefinitionKey = plotDefinitionKey;
		}

		public PlotDefinitionKey PlotDefinitionKey { get; }
		public ValueAxisKey ValueAxisKey { get; }
	}
}
