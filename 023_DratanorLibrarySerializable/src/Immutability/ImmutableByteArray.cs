using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Dratanor.Library.Serializable.Immutability;

/// <summary>
/// Bytes that never change after creation; equal when the bytes are equal, so usable as a key.
/// </summary>
public sealed class ImmutableByteArray : IEquatable<ImmutableByteArray>, IReadOnlyList<byte>
{
    private readonly byte[] _bytes;
    private readonly int _hashCode;

    public static ImmutableByteArray Empty { get; } = new([]);

    private ImmutableByteArray(byte[] bytes)
    {
        _bytes = bytes;
        var hash = new HashCode();
        hash.AddBytes(bytes);
        _hashCode = hash.ToHashCode();
    }

    /// <summary>Copies the bytes, so later changes to the array do not show.</summary>
    public static ImmutableByteArray Create(byte[] bytes) => new((byte[])bytes.Clone());

    public static ImmutableByteArray Create(ReadOnlySpan<byte> bytes) => new(bytes.ToArray());

    public static ImmutableByteArray Create(Guid guid) => new(guid.ToByteArray());

    public int Length => _bytes.Length;

    int IReadOnlyCollection<byte>.Count => _bytes.Length;

    public byte this[int index] => _bytes[index];

    public ReadOnlySpan<byte> AsSpan() => _bytes;

    public byte[] ToArray() => (byte[])_bytes.Clone();

    /// <summary>The SHA-256 digest of the bytes, 32 bytes long.</summary>
    public ImmutableByteArray ToHash() => new(SHA256.HashData(_bytes));

    public bool Equals(ImmutableByteArray other)
        => other != null && (ReferenceEquals(this, other) || _bytes.AsSpan().SequenceEqual(other._bytes));

    public override bool Equals(object obj) => Equals(obj as ImmutableByteArray);

    public override int GetHashCode() => _hashCode;

    public IEnumerator<byte> GetEnumerator() => ((IEnumerable<byte>)_bytes).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
