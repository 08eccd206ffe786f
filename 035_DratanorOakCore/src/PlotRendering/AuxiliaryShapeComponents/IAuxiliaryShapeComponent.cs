/*
 * Places one kind of auxiliary shape into a plot arrange map and returns the arrange map that
 * callers continue with.
 */
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapeComponents;

public interface IAuxiliaryShapeComponent<T> where T : IPlotAuxiliaryShape
{
    IPlotArrangeMap Arrange(T auxShape, IPlotArrangeMap arrangeMap);
}
