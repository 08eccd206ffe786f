/*
 * Pairs a plot vector with its space and arrange map, and Create starts it with the empty map.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public sealed record PlotVectorArrangePackage(IPlotSpace Space, IPlotVector PlotVector, IPlotArrangeMap ArrangeMap)
{
    public static PlotVectorArrangePackage Create(IPlotSpace space, IPlotVector plotVector)
    {
        return new PlotVectorArrangePackage(space, plotVector, PlotArrangeMap.Empty);
    }
}
