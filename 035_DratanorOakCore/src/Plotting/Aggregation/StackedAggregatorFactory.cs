/*
 * Stores fixed starting bounds and gives each Create call a new StackedAggregator seeded with
 * them. Each one starts its own running total at zero.
 */
namespace Dratanor.Oak.Core.Plotting.Aggregation;

public class StackedAggregatorFactory : IMinMaxAggregatorFactory
{
  public StackedAggregatorFactory(double initialMinValue, double initialMaxValue)
  {
    InitialMinValue = initialMinValue;
    InitialMaxValue = initialMaxValue;
  }

  public double InitialMaxValue { get; }

  public double InitialMinValue { get; }

  public IPlotMinMaxAggregator Create()
  {
    return new StackedAggregator(InitialMinValue, InitialMaxValue);
  }
}
