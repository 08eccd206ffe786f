/*
 * A small value type for a font style, stored as an integer code. Equality, hashing and ToString
 * all go by that code, and implicit conversions run both ways to the WPF System.Windows.FontStyle.
 * FontStyles supplies the three named codes.
 */
using System;

namespace Dratanor.Library.Serializable.Typography;

/// <summary>
/// Normal, oblique or italic; the default value is normal. Converts to and from the WPF style.
/// </summary>
public readonly struct FontStyle : IEquatable<FontStyle>
{
    /// <summary>
    /// Codes other than 1 and 2 act as Normal in ToString and in the conversion to WPF, although
    /// Equals still tells them apart.
    /// </summary>
    private readonly int _style;

    internal FontStyle(int style)
    {
        _style = style;
    }

    public bool Equals(FontStyle other) => _style == other._style;

    public override bool Equals(object obj) => obj is FontStyle other && Equals(other);

    public override int GetHashCode() => _style;

    public override string ToString() => _style switch { 1 => "Oblique", 2 => "Italic", _ => "Normal" };

    public static bool operator ==(FontStyle a, FontStyle b) => a.Equals(b);
    public static bool operator !=(FontStyle a, FontStyle b) => !a.Equals(b);

    public static implicit operator System.Windows.FontStyle(FontStyle style) => style._style switch
    {
        1 => System.Windows.FontStyles.Oblique,
        2 => System.Windows.FontStyles.Italic,
        _ => System.Windows.FontStyles.Normal
    };

    /// <summary>
    /// The WPF style is compared with the WPF FontStyles values, and any style other than Italic or
    /// Oblique becomes Normal.
    /// </summary>
    public static implicit operator FontStyle(System.Windows.FontStyle style)
        => style == System.Windows.FontStyles.Italic ? FontStyles.Italic
            : style == System.Windows.FontStyles.Oblique ? FontStyles.Oblique
            : FontStyles.Normal;
}
