/*
 * Stacks one category's series values with positives and negatives summed apart, and carries a
 * label for each signed total.
 */
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Library;

namespace Dratanor.Oak.Core.PlotRendering;

public record CategoryStacked100(
    int Index,
    int CrossDimensionSpan,
    int ChartDirectionSpan,
    ChartDataPoint[] DataPoints,
    Thickness Margin,
    ChartLabel NegativeTotalChartLabel,
    ChartLabel PositiveTotalChartLabel)
    : Category(Index, CrossDimensionSpan, ChartDirectionSpan, DataPoints, Margin), ILabeledCategory
{
    public override double AggregateAtSeries(int seriesIndex)
    {
        // A null value at seriesIndex counts as non-negative, so it sums the positive side. For
        // example, values 3, -2, 5 give 8 at index 2 and -2 at index 1.
        var isNegative = DataPoints[seriesIndex].DataPoint is < 0;

        return DataPoints
            .Take(seriesIndex + 1)
            .Where(x => x.DataPoint is not null && (isNegative ? x.DataPoint < 0 : x.DataPoint > 0))
            .Sum(x => x.DataPoint!.Value);
    }

    /// <summary>
    /// Maximum and minimum are the positive and negative sums with nulls skipped, and each is zero
    /// when that side is empty.
    /// </summary>
    public override double CalculateMaximumValue() =>
        DataPoints
            .Where(x => x.DataPoint is > 0)
            .Sum(x => x.DataPoint!.Value);

    public override double CalculateMinimumValue() =>
        DataPoints
            .Where(x => x.DataPoint is < 0)
            .Sum(x => x.DataPoint!.Value);
}
