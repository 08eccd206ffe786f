/*
 * Keeps only the first value axis and drops every other one; with zero or one axis, the same list
 * is written back. Style customizations aimed at removed axes are not touched.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class RemoveSecondaryValueAxisProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			return input.ValueAxisSettings
				.Take(1)
				.ToImmutableArray()
				.Pipe(input.WithValueAxisSettings);
		}
	}
}
