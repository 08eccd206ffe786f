/*
 * Shows series labels of the default type by handing visibility true to SetLabelVisibilityProcess,
 * mirroring DisableSeriesLabelsProcess; other label types are left alone.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class EnableSeriesLabelsProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			return new SetLabelVisibilityProcess(true,
					new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default))
				.Resolve(input);
		}
	}
}
