/*
 * Vertical counterpart of the horizontal break provider, with the same resolution, matrix info and
 * data extrema inputs and a nullable result.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Elements;

public interface IAxisBreakProviderVertical
{
    AxisBreak? CalculateAxisBreak(
        PlotVectorVertical vector,
        double resolution,
        IMatrixInfoProvider matrixInfoProvider,
        double dataMinValue,
        double dataMaxValue
        );
}
