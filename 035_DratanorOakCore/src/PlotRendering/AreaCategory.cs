/*
 * Holds one category of a stacked area chart, where values add up across series. The aggregate for
 * a series sums the non-null points up to and including it. The maximum sums every non-null point,
 * and the minimum is the first point, capped at zero.
 */
using System.Linq;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record AreaCategory(
  int Index,
  int CrossDimensionSpan,
  int ChartDirectionSpan,
  ChartDataPoint[] DataPoints,
  ChartLabel NegativeTotalChartLabel,
  ChartLabel PositiveTotalChartLabel,
  Thickness Margin
) : CategoryStacked(Index, CrossDimensionSpan, ChartDirectionSpan, DataPoints,
    NegativeTotalChartLabel, PositiveTotalChartLabel, Margin), ILabeledCategory
{
    public override double AggregateAtSeries(int seriesIndex) =>
    DataPoints.Take(seriesIndex + 1).Where(x => x.DataPoint.HasValue)
    .Sum(x => x.DataPoint!.Value);

    public override double CalculateMaximumValue() =>
    DataPoints.Where(x => x.DataPoint.HasValue)
    .Sum(x => x.DataPoint!.Value);

    /// <summary>
    /// A first point of -3 gives -3 and a first point of 5 gives 0. A null first point, or no
    /// points at all, also gives 0.
    /// </summary>
    public override double CalculateMinimumValue() =>
    DataPoints.FirstOrDefault() is { DataPoint: double first }
    ? Math.Min(first, 0)
    : 0;
}
