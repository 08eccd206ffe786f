/*
 * Drops each auxiliary whose AuxiliaryType equals the configured type and writes the rest back as
 * a new immutable array in their original order. If none match, an equal collection is still set
 * on a new definition.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class RemoveAuxiliariesOfTypeProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		private readonly AuxiliaryType _auxiliaryType;

		public RemoveAuxiliariesOfTypeProcess(AuxiliaryType auxiliaryType)
		{
			_auxiliaryType = auxiliaryType;
		}

		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			return input.Auxiliaries
				.Where(x => x.AuxiliaryType != _auxiliaryType)
				.ToImmutableArray()
				.Pipe(input.WithAuxiliaries);
		}
	}
}
