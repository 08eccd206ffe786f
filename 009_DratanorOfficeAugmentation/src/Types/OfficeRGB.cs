namespace Dratanor.Office.Augmentation.Types
{
  /// <summary>
  /// An opaque colour as the host stores it: one integer with red in the low byte (BGR order).
  /// </summary>
  public readonly struct OfficeRGB : System.IEquatable<OfficeRGB>
  {
    public OfficeRGB(byte r, byte g, byte b)
    {
      R = r;
      G = g;
      B = b;
    }

    public byte R { get; }

    public byte G { get; }

    public byte B { get; }

    public int Bgr => (B << 16) | (G << 8) | R;

    public static OfficeRGB FromBGR(int bgr) => new OfficeRGB((byte)bgr, (byte)(bgr >> 8), (byte)(bgr >> 16));

    public static OfficeRGB FromRGB(byte r, byte g, byte b) => new OfficeRGB(r, g, b);

    public bool Equals(OfficeRGB other) => R == other.R && G == other.G && B == other.B;

    public override bool Equals(object obj) => obj is OfficeRGB other && Equals(other);

    public override int GetHashCode() => Bgr;
  }
}
