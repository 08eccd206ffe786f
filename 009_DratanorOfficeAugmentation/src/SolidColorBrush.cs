using Dratanor.Office.Augmentation.Types;

namespace Dratanor.Office.Augmentation
{
  /// <summary>
  /// One colour with a transparency from 0 (opaque) to 1 (clear).
  /// </summary>
  public sealed class SolidColorBrush : IFillBrush
  {
    private SolidColorBrush(OfficeRGB color, float transparency)
    {
      Color = color;
      Transparency = transparency;
    }

    public OfficeRGB Color { get; }

    public float Transparency { get; }

    public static SolidColorBrush FromRGBT(OfficeRGB color, float transparency) => new SolidColorBrush(color, transparency);

    /// <summary>
    /// Alpha 255 is opaque and 0 clear, so alpha 51 gives a transparency of 0.8.
    /// </summary>
    public static SolidColorBrush FromARGB(byte a, byte r, byte g, byte b) => new SolidColorBrush(OfficeRGB.FromRGB(r, g, b), 1f - a / 255f);

    public bool Equals(IFillBrush other) => other is SolidColorBrush brush && brush.Color.Equals(Color) && brush.Transparency == Transparency;

    public override bool Equals(object obj) => Equals(obj as IFillBrush);

    public override int GetHashCode() => Color.GetHashCode() ^ Transparency.GetHashCode();
  }
}
