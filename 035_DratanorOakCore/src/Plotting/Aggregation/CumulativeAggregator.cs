/*
 * Sums finite values into two running totals: negatives are added to MinValue, zero or positive
 * ones to MaxValue, and NaN and infinities are skipped.
 */
namespace Dratanor.Oak.Core.Plotting.Aggregation
{
	public sealed class CumulativeAggregator : IPlotMinMaxAggregator
	{
		public CumulativeAggregator(double initialMinValue, double initialMaxValue)
		{
			MinValue = initialMinValue;
			MaxValue = initialMaxValue;
		}

		public double MaxValue { get; private set; }
		public double MinValue { get; private set; }

		public void Aggregate(double value)
		{
			if (double.IsNaN(value))
				return;
			if (double.IsInfinity(value))
				return;

			if (value < 0)
			{
				MinValue += value;
				return;
			}

			MaxValue += value;
		}
	}
}
