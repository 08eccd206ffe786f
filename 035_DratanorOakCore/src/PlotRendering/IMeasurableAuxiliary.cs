/*
 * A plot auxiliary that measures the spacing it needs for a given plot vector.
 */
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IMeasurableAuxiliary : IPlotAuxiliary
{
    SpacingData Measure(IPlotVector vector);
}
