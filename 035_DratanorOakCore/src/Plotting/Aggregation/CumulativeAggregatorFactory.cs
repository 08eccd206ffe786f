/*
 * Holds a fixed pair of starting bounds and gives each Create call a new CumulativeAggregator
 * seeded with that same minimum and maximum, so every aggregator made here starts alike.
 */
namespace Dratanor.Oak.Core.Plotting.Aggregation;

public class CumulativeAggregatorFactory : IMinMaxAggregatorFactory
{
  private readonly double _initialMaxValue;
  private readonly double _initialMinValue;

  public CumulativeAggregatorFactory(double initialMinValue, double initialMaxValue)
  {
    _initialMinValue = initialMinValue;
    _initialMaxValue = initialMaxValue;
  }

  public double InitialMaxValue => _initialMaxValue;

  public double InitialMinValue => _initialMinValue;

  public IPlotMinMaxAggregator Create()
  {
    return new CumulativeAggregator(_initialMinValue, _initialMaxValue);
  }
}
