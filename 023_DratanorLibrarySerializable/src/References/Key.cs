using System;
using Dratanor.Library.Conversion;
using Dratanor.Library.Serializable.Immutability;

namespace Dratanor.Library.Serializable.References;

/// <summary>
/// Identifies an entry of a repository (a font, a flag, a line preset...) by bytes: a number, a
/// Guid or any content. Keys with the same bytes are equal, however they were made. ToString gives
/// the bytes in hexadecimal, which FromSerializedString reads back.
/// </summary>
public sealed class Key : IEquatable<Key>
{
    private readonly ImmutableByteArray _bytes;

    private Key(ImmutableByteArray bytes)
    {
        _bytes = bytes;
    }

    public ImmutableByteArray ByteRepresentation => _bytes;

    public bool IsEmpty => _bytes.AsSpan().IsEmpty;

    public static Key FromInt32(int value) => new(ImmutableByteArray.Create(BitConverter.GetBytes(value)));

    public static Key FromBytes(byte[] bytes) => new(ImmutableByteArray.Create(bytes ?? throw new ArgumentNullException(nameof(bytes))));

    public static Key FromBytes(ImmutableByteArray bytes) => new(bytes ?? throw new ArgumentNullException(nameof(bytes)));

    public static Key CreateUnique() => new(ImmutableByteArray.Create(Guid.NewGuid()));

    public static Key FromSerializedString(string value) => new(ImmutableByteArray.Create(HexConverter.FromHex(value)));

    public bool Equals(Key other) => other is not null && _bytes.Equals(other._bytes);

    public override bool Equals(object obj) => Equals(obj as Key);

    public override int GetHashCode() => _bytes.GetHashCode();

    public override string ToString() => HexConverter.ToHex(_bytes.AsSpan(), "");

    public static bool operator ==(Key a, Key b) => a is null ? b is null : a.Equals(b);

    public static bool operator !=(Key a, Key b) => !(a == b);
}
