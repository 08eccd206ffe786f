/*
 * Computes an optional axis break for a horizontal vector from the resolution, matrix info and
 * data minimum and maximum; the nullable result allows for no break.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Elements;

public interface IAxisBreakProviderHorizontal
{
    AxisBreak? CalculateAxisBreak(
        PlotVectorHorizontal vector,
        double resolution,
        IMatrixInfoProvider matrixInfoProvider,
        double dataMinValue,
        double dataMaxValue
        );
}
