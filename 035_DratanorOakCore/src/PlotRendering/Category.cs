/*
 * Base record for one chart category, holding one data point per series. Its aggregation methods
 * are virtual so the stacked and dumbbell records can override them.
 */
using Dratanor.Elements.Primitives;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
    public record Category(int Index, int CrossDimensionSpan, int ChartDirectionSpan, ChartDataPoint[] DataPoints, Thickness Margin)
    {
        public virtual double AggregateAtSeries(int seriesIndex)
        {
            // DataPoints is indexed directly by series, so seriesIndex must lie inside the array;
            // a missing value counts as 0.
            return DataPoints[seriesIndex].DataPoint ?? 0;
        }

        public virtual double CalculateMaximumValue()
        {
            // Largest positive value, or 0 when none is positive; for example {-3, 2, 5, null}
            // gives 5.
            return DataPoints
                .Where(x => x.DataPoint.HasValue && x.DataPoint!.Value > 0)
                .Select(x => x.DataPoint!.Value).DefaultIfEmpty(0)
                .Max();
        }

        public virtual double CalculateMinimumValue()
        {
            // The most negative value, or 0 when none is negative.
            return DataPoints
                .Where(x => x.DataPoint.HasValue && x.DataPoint!.Value < 0)
                .Select(x => x.DataPoint!.Value).DefaultIfEmpty(0) 
                .Min();
        }

        public virtual double CalculateNetValue()
        {
            // Sum of every present value of either sign; an empty or all-null array gives 0.
            return DataPoints
                .Where(x => x.DataPoint.HasValue)
                .Sum(x => x.DataPoint!.Value);
        }
    }
}
