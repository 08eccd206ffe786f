/*
 * A category, identified by index, that carries its positive and negative total labels and
 * computes its maximum value.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface ILabeledCategory
{
    int Index { get; }

    ChartLabel NegativeTotalChartLabel { get; }

    ChartLabel PositiveTotalChartLabel { get; }

    double CalculateMaximumValue();
}
