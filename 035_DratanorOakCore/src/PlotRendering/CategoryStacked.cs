/*
 * Category whose series are stacked. Positive and negative values build separate stacks, so the
 * extremes are the sums of each sign. Optional labels hold the positive and negative totals.
 */
using Dratanor.Elements.Primitives;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
    public record CategoryStacked(int Index, int CrossDimensionSpan, int ChartDirectionSpan, ChartDataPoint[] DataPoints, ChartLabel? NegativeTotalChartLabel, ChartLabel? PositiveTotalChartLabel, Thickness Margin)
        : Category(Index, CrossDimensionSpan, ChartDirectionSpan, DataPoints, Margin), ILabeledCategory
    {
        public override double AggregateAtSeries(int seriesIndex)
        {
            // The sign of this series' value chooses the stack; a null value takes the positive
            // side.
            var isNegative = DataPoints[seriesIndex].DataPoint is double v && v < 0;

            // Running sum of same-sign values over series 0 to seriesIndex; {3, -2, 4} gives 7 at
            // index 2 and -2 at index 1.
            return DataPoints
                .Take(seriesIndex + 1)
                .Where(x => x.DataPoint.HasValue &&
                    (isNegative ? x.DataPoint!.Value < 0 : x.DataPoint!.Value > 0))
                .Sum(x => x.DataPoint!.Value);
        }

        public override double CalculateMaximumValue()
        {
            // Top of the positive stack, 0 when no value is positive.
            return DataPoints.Where(x => x.DataPoint.HasValue && x.DataPoint!.Value > 0)
                .Sum(x => x.DataPoint!.Value);
        }

        public override double CalculateMinimumValue()
        {
            // Bottom of the negative stack; {3, -2, -1} gives -3.
            return DataPoints.Where(x => x.DataPoint.HasValue && x.DataPoint!.Value < 0)
                .Sum(x => x.DataPoint!.Value);
        }
    }
}
