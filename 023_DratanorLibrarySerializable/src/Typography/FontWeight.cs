using System;

namespace Dratanor.Library.Serializable.Typography;

/// <summary>
/// The OpenType weight of a font, 1 to 999; 400 is normal and 700 bold. The default value is
/// normal, as in WPF, and the two convert into each other.
/// </summary>
public readonly struct FontWeight : IEquatable<FontWeight>, IComparable<FontWeight>
{
    // Held as the difference to Normal, so that default(FontWeight) is Normal.
    private readonly int _delta;

    public FontWeight(int weight)
    {
        _delta = weight - 400;
    }

    public int Weight => _delta + 400;

    public int CompareTo(FontWeight other) => Weight.CompareTo(other.Weight);

    public bool Equals(FontWeight other) => _delta == other._delta;

    public override bool Equals(object obj) => obj is FontWeight other && Equals(other);

    public override int GetHashCode() => Weight;

    public override string ToString() => Weight.ToString();

    public static bool operator ==(FontWeight a, FontWeight b) => a.Equals(b);
    public static bool operator !=(FontWeight a, FontWeight b) => !a.Equals(b);
    public static bool operator <(FontWeight a, FontWeight b) => a.Weight < b.Weight;
    public static bool operator >(FontWeight a, FontWeight b) => a.Weight > b.Weight;
    public static bool operator <=(FontWeight a, FontWeight b) => a.Weight <= b.Weight;
    public static bool operator >=(FontWeight a, FontWeight b) => a.Weight >= b.Weight;

    public static implicit operator System.Windows.FontWeight(FontWeight weight)
        => System.Windows.FontWeight.FromOpenTypeWeight(weight.Weight);

    public static implicit operator FontWeight(System.Windows.FontWeight weight)
        => new(weight.ToOpenTypeWeight());
}
