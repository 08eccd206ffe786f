/*
 * Holds one colour as four bytes, for alpha, red, green and blue. It is built from ARGB or RGB
 * bytes or from a Color, and ToColor turns it back into a Color. Equality, hashing and the ==
 * operators compare all four channels.
 */
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A fixed colour.
/// </summary>
public readonly struct ColorPointer : ILocalColorPointer, IEquatable<ColorPointer>
{
    private ColorPointer(byte a, byte r, byte g, byte b)
    {
        A = a;
        R = r;
        G = g;
        B = b;
    }

    public static ColorPointer FromArgb(byte a, byte r, byte g, byte b) => new(a, r, g, b);

    /// <summary>
    /// Alpha is always 255 here, so the colour is fully opaque.
    /// </summary>
    public static ColorPointer FromRgb(byte r, byte g, byte b) => new(255, r, g, b);

    public static ColorPointer FromColor(Color color) => new(color.A, color.R, color.G, color.B);

    public byte A { get; }

    public byte B { get; }

    public byte G { get; }

    public byte R { get; }

    public Color ToColor() => Color.FromArgb(A, R, G, B);

    public bool Equals(ColorPointer other) => A == other.A && R == other.R && G == other.G && B == other.B;

    /// <summary>
    /// Only another ColorPointer can be equal; a different pointer kind is unequal even if it
    /// resolves to the same colour.
    /// </summary>
    public bool Equals(IColorPointer? other) => other is ColorPointer pointer && Equals(pointer);

    public override bool Equals(object? obj) => obj is ColorPointer pointer && Equals(pointer);

    public override int GetHashCode() => HashCode.Combine(A, R, G, B);

    /// <summary>
    /// Two hex digits per channel in A, R, G, B order, so FromRgb(255, 0, 128) prints #FFFF0080.
    /// </summary>
    public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";

    public static bool operator ==(ColorPointer left, ColorPointer right) => left.Equals(right);

    public static bool operator !=(ColorPointer left, ColorPointer right) => !left.Equals(right);

    public sealed class Serializer : CompositeSerializer<ColorPointer>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Registered in A, R, G, B order with indexes 0 to 3, not in the order the properties
            // are declared.
            RegisterMember<byte>(0, nameof(A));
            RegisterMember<byte>(1, nameof(R));
            RegisterMember<byte>(2, nameof(G));
            RegisterMember<byte>(3, nameof(B));
        }
    }
}
