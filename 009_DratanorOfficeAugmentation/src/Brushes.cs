namespace Dratanor.Office.Augmentation
{
  public static class Brushes
  {
    /// <summary>
    /// No fill at all.
    /// </summary>
    public static IFillBrush None { get; } = new NoFill();

    /// <summary>
    /// A fully clear colour.
    /// </summary>
    public static SolidColorBrush Transparent { get; } = SolidColorBrush.FromARGB(0, 0, 0, 0);

    private sealed class NoFill : IFillBrush
    {
      public bool Equals(IFillBrush other) => other is NoFill;
    }
  }
}
