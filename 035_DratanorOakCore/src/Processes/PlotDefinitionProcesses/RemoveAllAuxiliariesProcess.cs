/*
 * Clears every auxiliary from the plot definition by replacing the collection with an empty
 * immutable array; nothing else in the definition changes.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class RemoveAllAuxiliariesProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			return input
				.WithAuxiliaries(ImmutableArray<IModifierAuxiliary>.Empty);
		}
	}
}
