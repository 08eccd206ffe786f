/*
 * Stores fixed starting bounds and gives each Create call a new ReplaceValueAggregator seeded with
 * them. Aggregators made here share no state with each other.
 */
namespace Dratanor.Oak.Core.Plotting.Aggregation;

public class ReplaceValueAggregatorFactory : IMinMaxAggregatorFactory
{
  private readonly double _initialMaxValue;
  private readonly double _initialMinValue;

  public ReplaceValueAggregatorFactory(double initialMinValue, double initialMaxValue)
  {
    _initialMinValue = initialMinValue;
    _initialMaxValue = initialMaxValue;
  }

  public double InitialMaxValue => _initialMaxValue;

  public double InitialMinValue => _initialMinValue;

  public IPlotMinMaxAggregator Create()
  {
    return new ReplaceValueAggregator(_initialMinValue, _initialMaxValue);
  }
}
