/*
 * Removes one auxiliary by key, except a ConnectorModifierAuxiliary, which this process never
 * removes.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class RemoveAuxiliaryProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		private readonly ModifierAuxiliaryKey _auxiliaryKey;

		public RemoveAuxiliaryProcess(ModifierAuxiliaryKey auxiliaryKey)
		{
			_auxiliaryKey = auxiliaryKey;
		}

		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			// FirstOrDefault takes only the first auxiliary with this key; any later ones with the
			// same key stay.
			IModifierAuxiliary? auxiliary = input.Auxiliaries
				.FirstOrDefault(x => x.Key == _auxiliaryKey);

			if (auxiliary is null)
				return input;

			// Connector auxiliaries stay in place and the input comes back unchanged.
			if (auxiliary is ConnectorModifierAuxiliary)
				return input;

			// Remove on the immutable array returns a new array without that item.
			return input.Auxiliaries
				.Remove(auxiliary)
				.Pipe(input.WithAuxiliaries);
		}
	}
}
