/*
 * Computes the minimum and maximum values of a categorical plot vector and returns them as a
 * tuple.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotValueProvider
{
    (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector);
}
