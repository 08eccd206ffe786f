/*
 * Tracks the lowest and highest values seen, starting from given bounds. Each finite value widens
 * one bound: negatives move the minimum, and zero or positives move the maximum.
 */
namespace Dratanor.Oak.Core.Plotting.Aggregation;

public class ReplaceValueAggregator : IPlotMinMaxAggregator
{
  private double _maxValue;
  private double _minValue;

  public ReplaceValueAggregator(double initialMinValue, double initialMaxValue)
  {
    _minValue = initialMinValue;
    _maxValue = initialMaxValue;
  }

  public double MaxValue => _maxValue;

  public double MinValue => _minValue;

  public void Aggregate(double value)
  {
    if ( double.IsNaN(value) )
      return;

    if ( double.IsInfinity(value) )
      return;

    // Example: from bounds 0 and 10, feeding -3 then 4 leaves -3 and 10.
    if (value < 0)
      _minValue = System.Math.Min(_minValue, value);
    else
      _maxValue = System.Math.Max(_maxValue, value);
  }
}
