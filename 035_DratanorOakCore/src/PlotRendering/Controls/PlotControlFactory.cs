/*
 * Chooses the control for a plot by its concrete type or by the space definition and vector types
 * it is generic over. The order is Gantt, radar, single space, vertical categorical, then
 * horizontal categorical. A plot that matches none of these throws NotSupportedException naming
 * its runtime type.
 */
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Controls;

/// <summary>
/// Creates the control that measures and arranges a plot, by the plot's space and orientation.
/// </summary>
public static class PlotControlFactory
{
    /// <summary>
    /// The first arm that matches wins, so the order of arms decides which control a plot gets if
    /// it fits more than one pattern. A new plot kind needs its own arm here.
    /// </summary>
    public static IPlotControl CreatePlotControl(IPlot plot) => plot switch
    {
        GanttPlot gantt => new GanttPlotControl(gantt),
        IPlot<RadarSpaceDefinition, RadarPlotVector> radar => new RadarPlotControl(radar),
        IPlot<SingleSpaceDefinition, SingleSpaceVector> singleSpace => new SingleSpacePlotControl(singleSpace),
        IPlot<CategoricalPlotSpaceDefinition, PlotVectorVertical> vertical => new VerticalCategoricalPlotSpaceControl(vertical),
        IPlot<CategoricalPlotSpaceDefinition, PlotVectorHorizontal> horizontal => new HorizontalCategoricalPlotSpaceControl(horizontal),
        _ => throw new NotSupportedException($"No plot control for [{plot.GetType().Name}]")
    };
}
