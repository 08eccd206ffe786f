/*
 * Keeps two running sums from zero: negatives add to NegativeMark, and zero or positives add to
 * PositiveMark.
 */
namespace Dratanor.Oak.Core.Rendering;

public sealed class ValueStack
{
  public double NegativeMark { get; private set; }
  public double PositiveMark { get; private set; }

  public void Push(double value)
  {
    if ( value < 0 )
    {
      NegativeMark += value;
    }
    else
    {
      PositiveMark += value;
    }
  }
}
