/*
 * A plot vector component that can report SpacingData measured for a given IPlotVector.
 */
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering
{
    public interface IMeasurablePlotVectorComponent : IPlotVectorComponent
    {
        SpacingData Measure(IPlotVector plotVector);
    }
}
