/*
 * A category axis that also reports the minimum and maximum positions it covers.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IContinuousCategoryAxis : ICategoryAxis
{
    double GetMaxPosition();

    double GetMinPosition();
}
