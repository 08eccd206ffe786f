namespace Dratanor.Office.Augmentation
{
  public static class Brushes
  {
    /// <summary>
    /// No fill at all.
    /// </summary>
    public static IFillBrush None { get; } = new NoneBrush();

    /// <summary>
    /// A fully clear colour.
    /// </summary>
    public static SolidColorBrush Transparent { get; } = SolidColorBrush.FromARGB(0, 0, 0, 0);
  }
}
