/*
 * Replaces a plot definition's category axis with automatic category axis settings placed at
 * Origo, discarding any earlier category axis settings.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    public class ResetCategoryAxisProcess : IProcess<IPlotDefinitionWithCategoryAxis, IPlotDefinitionWithCategoryAxis>
    {
        public IPlotDefinitionWithCategoryAxis Resolve(IPlotDefinitionWithCategoryAxis input)
        {
            return input.WithCategoryAxis(AutomaticCategoryAxisSettings.Create(AxisPlacement.Origo));
        }
    }
}
