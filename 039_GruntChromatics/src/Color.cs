using System.Globalization;

namespace Grunt.Chromatics;

/// <summary>
/// An sRGB colour with straight (not premultiplied) alpha and eight bits a channel. It is packed
/// as 0xAARRGGBB; that packed int is what <see cref="FromPacked"/> reads and the explicit int
/// conversion writes. The default value is transparent black.
/// </summary>
public readonly record struct Color
{
    readonly uint _argb;

    Color(uint argb)
    {
        _argb = argb;
    }

    public byte A => (byte)(_argb >> 24);

    public byte R => (byte)(_argb >> 16);

    public byte G => (byte)(_argb >> 8);

    public byte B => (byte)_argb;

    /// <summary>
    /// True when alpha is 0, whatever the other channels hold.
    /// </summary>
    public bool IsFullyTransparent => A == 0;

    public static Color FromArgb(byte alpha, byte red, byte green, byte blue)
        => new((uint)(alpha << 24 | red << 16 | green << 8 | blue));

    /// <summary>
    /// An opaque colour: alpha is 255.
    /// </summary>
    public static Color FromRgb(byte red, byte green, byte blue) => FromArgb(255, red, green, blue);

    public static Color FromPacked(int argb) => new((uint)argb);

    public static explicit operator int(Color color) => (int)color._argb;

    /// <summary>
    /// Reads "#RRGGBB" (opaque) or "#AARRGGBB", alpha first; the '#' may be left out and the digits
    /// are case-insensitive. Any other form throws a <see cref="FormatException"/>.
    /// </summary>
    public static Color FromString(string value)
    {
        ReadOnlySpan<char> digits = value.AsSpan();
        if (digits.StartsWith("#"))
            digits = digits[1..];

        if ((digits.Length != 6 && digits.Length != 8)
            || !uint.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint argb))
            throw new FormatException($"'{value}' is not a colour of the form #RRGGBB or #AARRGGBB.");

        return new Color(digits.Length == 6 ? 0xFF000000 | argb : argb);
    }

    public Color WithA(byte alpha) => FromArgb(alpha, R, G, B);

    /// <summary>
    /// Moves each channel, alpha included, the given share of the way to <paramref name="other"/>:
    /// 0 gives this colour, 1 gives the other, 0.5 the rounded midpoint.
    /// </summary>
    public Color LerpWithColor(Color other, float amount)
    {
        return FromArgb(Lerp(A, other.A), Lerp(R, other.R), Lerp(G, other.G), Lerp(B, other.B));

        byte Lerp(byte from, byte to) => (byte)Math.Round(from + (to - from) * amount);
    }

    /// <summary>
    /// Black or white, whichever contrasts more with this colour (by the WCAG contrast ratio of
    /// relative luminances); alpha is ignored.
    /// </summary>
    public Color GetHighContrastColor()
    {
        double luminance = 0.2126 * Linear(R) + 0.7152 * Linear(G) + 0.0722 * Linear(B);
        // Contrast with black is (L + 0.05) / 0.05 and with white 1.05 / (L + 0.05).
        return (luminance + 0.05) * (luminance + 0.05) > 0.05 * 1.05 ? Colors.Black : Colors.White;

        static double Linear(byte channel)
        {
            double c = channel / 255.0;
            return c <= 0.04045 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }
    }
}
