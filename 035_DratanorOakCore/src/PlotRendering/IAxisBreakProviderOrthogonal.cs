/*
 * Axis break provider for a value space vector; unlike the other break providers, it takes no data
 * extrema.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Oak.Core.Elements;

public interface IAxisBreakProviderOrthogonal
{
    AxisBreak? CalculateAxisBreak(
        ValueSpaceVector vector,
        double resolution,
        IMatrixInfoProvider matrixInfoProvider
        );
}
