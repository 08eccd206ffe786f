using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Category that represents a whole category in a waterfall chart.
/// </summary>
/// <param name="Index">Index of the category.</param>
/// <param name="CrossDimensionSpan">The cross dimension of the category.</param>
/// <param name="ChartDirectionSpan">The max value along the chart direction in the category.</param>
/// <param name="DataPoints">Chart data points in the category.</param>
/// <param name="NegativeTotalChartLabel">The label of the total of the negative datapoints in the <c>DataPoints</c>.</param>
/// <param name="PositiveTotalChartLabel">The label of the total of the positive datapoints in the <c>DataPoints</c>.</param>
/// <param name="Offset">The offset value.</param>
/// <param name="SumLineValue">The SumLine value.</param>
/// <seealso cref="CategoryStacked"/>
/// <seealso cref="CategoryStacked"/>
public sealed record WaterfallCategory(
    int Index,
    int CrossDimensionSpan,
    int ChartDirectionSpan,
    ChartDataPoint[] DataPoints,
    Thickness Margin,
    ChartLabel NegativeTotalChartLabel,
    ChartLabel PositiveTotalChartLabel,
    double Offset,
    double SumLineValue) : CategoryStacked(Index, CrossDimensionSpan, ChartDirectionSpan, DataPoints, NegativeTotalChartLabel, PositiveTotalChartLabel, Margin), ILabeledCategory
{
    /// <summary>
    /// Gets the value of the Offset.
    /// </summary>
    /// <value>The Offset.</value>
    public double Offset { get; init; } = Offset;

    /// <summary>
    /// Gets the value of the SumLineValue.
    /// </summary>
    /// <value>The SumLineValue.</value>
    public double SumLineValue { get; init; } = SumLineValue;

    /// <summary>
    /// Calculates the cumulative value up to a particular series index within the waterfall category,
    /// taking into account the offset and the positivity/negativity of the data points.
    /// </summary>
    /// <param name="seriesIndex">The index of the series up to which the cumulative value is calculated.</param>
    /// <returns>
    /// The cumulative value up to the specified series index, incorporating the offset and the sum of positive or negative values as appropriate.
    /// </returns>
    public override double AggregateAtSeries(int seriesIndex)
    {
        // The sign of the requested point picks which side is accumulated, so negative bars stack
        // downward from the offset and positive bars stack upward, each independent of the other
        // side.
        var isNegative = DataPoints[seriesIndex].DataPoint is < 0;

        // Example: values [5, -3, 4], offset 10, series 2 gives 10 + 5 + 4 = 19, and series 1
        // gives 10 + (-3) = 7. Null points and zeros never count on either side.
        return Offset +
               DataPoints.Take(seriesIndex + 1).Where(x => x.DataPoint.HasValue && (isNegative ? x.DataPoint.Value < 0 : x.DataPoint.Value > 0))
               .Sum(x => x.DataPoint!.Value);
    }

    public double CalculateDipValue()
    {
        var values = DataPoints.Where(x => x.DataPoint.HasValue).Select(x => x.DataPoint!.Value);

        // With no offset and only positive values, the lowest point of the stack is the first bar,
        // not the baseline. An empty category also lands here because All is true on no items, and
        // FirstOrDefault then returns 0.
        if (Offset.IsCloseTo(0) && values.All(x => x.GreaterThan(0)))
        {
            var firstValue = values.FirstOrDefault();
            return firstValue;
        }

        // Otherwise the dip is the offset lowered by every negative value, for example offset 10
        // with [-3, -2] gives 5.
        return Offset + values.Where(x => x < 0)
            .Sum();
    }

    public override double CalculateMaximumValue()
    {
        // Only strictly positive points raise the top, and nulls are skipped by the pattern match.
        return Offset + DataPoints.Where(x => x.DataPoint is > 0)
                                  .Sum(x => x.DataPoint!.Value);
    }

    public override double CalculateMinimumValue()
    {
        // Mirrors the maximum, so with no negatives the minimum equals the offset.
        return Offset + DataPoints.Where(x => x.DataPoint is < 0)
                                  .Sum(x => x.DataPoint!.Value);
    }

    public override double CalculateNetValue()
    {
        // The offset shifts the net the same way it shifts the maximum and minimum, so all three
        // stay on one scale.
        return Offset + base.CalculateNetValue();
    }
}
