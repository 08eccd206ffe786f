namespace Dratanor.Office.Augmentation
{
  /// <summary>
  /// No fill at all; every NoneBrush equals every other.
  /// </summary>
  public sealed class NoneBrush : IFillBrush
  {
    public bool Equals(IFillBrush other) => other is NoneBrush;
  }
}
