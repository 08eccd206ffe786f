/*
 * A plot control that exposes an optional plot and measures its needed spacing. Arrange takes
 * matrix info and untyped data and returns a result that holds an arrange map.
 */
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotControl
{
    IPlot? Plot { get; }

    SpacingData Measure();

    IPlotControlArrangeData Arrange(IMatrixInfoProvider info, object? data);
}

public interface IPlotControlArrangeData
{
    IPlotArrangeMap ArrangeMap { get; }
}
