/*
 * A processing step that takes an arrange map and returns the map to continue with.
 */
namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public partial interface IArrangeMapProcessor
{
    IPlotArrangeMap Process(IPlotArrangeMap arrangeMap);
}
