/*
 * Ordered tag for where a property value came from, backed by one integer level: Default 0,
 * StaticFormatting 1, Modifier 2, Everything int.MaxValue. Equality, hashing and every comparison
 * operator look only at the level, so Everything ranks above all the others.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public readonly struct PropertyOrigin : IComparable<PropertyOrigin>, IEquatable<PropertyOrigin>
{
    public static PropertyOrigin Default { get; } = new PropertyOrigin(Level: 0);
    public static PropertyOrigin StaticFormatting { get; } = new PropertyOrigin(Level: 1);
    public static PropertyOrigin Modifier { get; } = new PropertyOrigin(Level: 2);
    public static PropertyOrigin Everything { get; } = new PropertyOrigin(Level: int.MaxValue);

    private readonly int _level;
    /// <summary>
    /// The constructor is private, so outside code gets only the four static instances or
    /// default(PropertyOrigin), which has level 0 and therefore equals Default.
    /// </summary>
    private PropertyOrigin(int Level) => _level = Level;
    public int CompareTo(PropertyOrigin other) => _level.CompareTo(other._level);
    public bool Equals(PropertyOrigin other) => _level.Equals(other._level);
    public override bool Equals(object? obj) => obj is PropertyOrigin other && Equals(other);
    /// <summary>
    /// Equal levels give equal hashes, which keeps hashing consistent with Equals.
    /// </summary>
    public override int GetHashCode() => -2121273300 + _level.GetHashCode();
    /// <summary>
    /// The four named levels print their names; any other level prints as Unknown with its number.
    /// </summary>
    public override string ToString() => _level switch
    {
        0 => "Default",
        1 => "StaticFormatting",
        2 => "Modifier",
        int.MaxValue => "Everything",
        _ => $"Unknown (level: {_level})"
    };

    public static bool operator ==(PropertyOrigin left, PropertyOrigin right) => left.Equals(right);
    public static bool operator !=(PropertyOrigin left, PropertyOrigin right) => !left.Equals(right);
    public static bool operator <=(PropertyOrigin left, PropertyOrigin right) => left._level <= right._level;
    public static bool operator <(PropertyOrigin left, PropertyOrigin right) => left._level < right._level;
    public static bool operator >=(PropertyOrigin left, PropertyOrigin right) => left._level >= right._level;
    public static bool operator >(PropertyOrigin left, PropertyOrigin right) => left._level > right._level;
}
