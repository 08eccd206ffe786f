/*
 * A fill brush that equals any other UnknownBrush instance.
 */
using System.Runtime.CompilerServices;

namespace Dratanor.Office.Augmentation
{
  public sealed class UnknownBrush : IFillBrush
  {
    public bool Equals(IFillBrush other)
    {
      return other is UnknownBrush;
    }
  }
}
