/*
 * Hides series labels of the default type by handing visibility false to
 * SetLabelVisibilityProcess; labels of other types are not targeted.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class DisableSeriesLabelsProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			return new SetLabelVisibilityProcess(false,
					new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default))
				.Resolve(input);
		}
	}
}
