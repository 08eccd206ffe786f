/*
 * Holds an RGB color, a transparency and a visibility flag for Office fills, and converts to and
 * from integers that pack red in the low byte, green next and blue above. A negative transparency
 * marks the automatic color, for which Transparency and Abgr report zero and IsTransparent reports
 * false.
 */
using System;
using Dratanor.Library.Extensions;
using OfficeColor = Dratanor.Office.Augmentation.Types.OfficeColor;

namespace Dratanor.Office.Augmentation.Types
{
  /// <summary>Deprecated color type, use OfficeRGB instead.</summary>
  [Obsolete("Use OfficeRGB instead")]
  public struct OfficeColor
  {
    static internal OfficeColor Automatic
      = new OfficeColor(r: 0, g: 0, b: 0, transparency: -2147483646, visible: true);
    public static OfficeColor None
      = new OfficeColor(r: 0, g: 0, b: 0, transparency: 1.0f, visible: false);
    public static OfficeColor Transparent
      = new OfficeColor(r: 0, g: 0, b: 0, a: 0);

    readonly byte _b, _g, _r;
    readonly float _transparency;
    readonly bool _visible;

    OfficeColor(byte r, byte g, byte b, float transparency, bool visible)
    {
      _r = r; _g = g; _b = b;
      _transparency = transparency;
      _visible = visible;
    }
    public OfficeColor(byte a, byte r, byte g, byte b)
    {
      if (a < 0 || a > 255) throw new ArgumentException("Alpha must be between 0 and 255 inclusive.");
      if (r < 0 || r > 255) throw new ArgumentException("Byte indicating red color must be between 0 and 255 inclusive.");
      if (g < 0 || g > 255) throw new ArgumentException("Byte indicating green color must be between 0 and 255 inclusive.");
      if (b < 0 || b > 255) throw new ArgumentException("Byte indicating blue color must be between 0 and 255 inclusive.");
      _r = r; _g = g; _b = b;
      // Alpha maps inversely, so a = 255 gives transparency 0 and a = 0 gives 1.
      _transparency = 1f-a/255f;
      _visible = true;
    }
    /// <summary>
    /// Unpacks the low byte as red, so 0x0000FF gives R = 255, G = 0 and B = 0; the top byte is
    /// ignored and transparency is 0.
    /// </summary>
    public OfficeColor(int bgr)
    {
      _r = (byte)bgr;
      _g = (byte)(bgr >> 8);
      _b = (byte)(bgr >> 16);
      _transparency = 0;
      _visible = true;
    }
    public OfficeColor(int bgr, float transparency)
    {
      _r = (byte)bgr;
      _g = (byte)(bgr >> 8);
      _b = (byte)(bgr >> 16);
      _transparency = transparency;
      _visible = true;
    }
    /// <summary>
    /// Alpha is (1 - transparency) * 255, rounded by Convert.ToByte and put in the top byte;
    /// transparency 0.5 gives 128 there, which makes the int negative.
    /// </summary>
    public int Abgr
      => _transparency < 0 ? 0
       : (Convert.ToByte((1 - _transparency)*255) << 24)
       | (_b << 16)
       | (_g << 8)
       |  _r;
    public int Bgr => (_b << 16) | (_g << 8) | _r;
    public byte B => _b;
    public byte G => _g;
    public bool IsAutomatic => _transparency < 0;
    public bool IsNone => !_visible;
    /// <summary>
    /// Compares against fully transparent within a small tolerance rather than exactly.
    /// </summary>
    public bool IsTransparent
      => _transparency < 0 ? false
       : _transparency.IsCloseTo(1, 0.0002220446f);
    public byte R => _r;
    public float Transparency => _transparency < 0 ? 0 : _transparency;
    public bool Visible => _visible;
    /// <summary>
    /// Compares the raw fields, so automatic colors compare by their stored negative transparency,
    /// not the clamped property.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is OfficeColor)) return false;
      OfficeColor other = (OfficeColor)obj;
      return   _b == other._b
          && _g == other._g
          && _r == other._r
          && _transparency == other._transparency
          && _visible == other._visible;
    }
    public byte GetAlpha() => Convert.ToByte((1 - Transparency) * 255);
    public override int GetHashCode()
     => HashCode.Combine(_b, _g, _r, _transparency, _visible);
  }
}
