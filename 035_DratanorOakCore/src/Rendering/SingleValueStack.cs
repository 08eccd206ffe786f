/*
 * Keeps one running sum, starting at zero; each Push adds to Mark.
 */
namespace Dratanor.Oak.Core.Rendering;

public sealed class SingleValueStack
{
  public double Mark { get; private set; }

  public void Push(double value)
  {
    Mark += value;
  }
}
