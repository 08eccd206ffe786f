/*
 * Tracks the range of a running total rather than of single values. Each finite value is added to
 * a SingleValueStack, and the bounds widen to include the new sum.
 */
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.Plotting.Aggregation;

public class StackedAggregator : IPlotMinMaxAggregator
{
  private readonly SingleValueStack _stack;

  public StackedAggregator(double initialMinValue, double initialMaxValue)
  {
    MinValue = initialMinValue;
    MaxValue = initialMaxValue;
    _stack = new SingleValueStack();
  }

  public double MaxValue { get; private set; }

  public double MinValue { get; private set; }

  public void Aggregate(double value)
  {
    if ( double.IsNaN(value) )
      return;

    if ( double.IsInfinity(value) )
      return;

    // Example: from bounds 0 and 0, the values 5 then -8 give sums 5 and -3, so the range becomes
    // -3 to 5.
    _stack.Push(value);
    MinValue = System.Math.Min(MinValue, _stack.Mark);
    MaxValue = System.Math.Max(MaxValue, _stack.Mark);
  }
}
