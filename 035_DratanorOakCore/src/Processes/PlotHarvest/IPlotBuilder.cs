/*
 * Contract that builds a plot from a plot harvester package.
 */
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest;

namespace Dratanor.Oak.Core.Processes.PlotHarvest;

public interface IPlotBuilder
{
    IPlot Build(PlotHarvesterPlotPackage package);
}
