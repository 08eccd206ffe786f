/*
 * Identifies an object block on the wire by key and kind, optionally naming the key of the
 * type-information object it refers to; ReferenceReader uses it as the key of its buffer cache.
 */
namespace Dratanor.Serialization.References;

public readonly struct ObjectHeader
{
    public ObjectHeader(uint key, ObjectKind kind)
    {
        Key = key;
        Kind = kind;
    }

    public ObjectHeader(uint key, ObjectKind kind, uint typeInfoKey)
    {
        Key = key;
        Kind = kind;
        TypeInfoKey = typeInfoKey;
    }

    public uint Key { get; }
    public ObjectKind Kind { get; }

    /// <summary>
    /// Stays null when the two-argument constructor is used.
    /// </summary>
    public uint? TypeInfoKey { get; }

    /// <summary>
    /// Only Key and Kind are compared and hashed, so two headers differing only in TypeInfoKey are
    /// equal and hit the same cache entry.
    /// </summary>
    public bool Equals(ObjectHeader other)
    {
        return Key == other.Key && Kind == other.Kind;
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }

        return obj is ObjectHeader objectHeader && Equals(objectHeader);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            return ((int)Key * 397) ^ (int)Kind;
        }
    }

    public override string ToString() => $"Object header: Key = {Key}, Kind = {Kind}, TypeInfoKey={TypeInfoKey}";

    public static bool operator ==(ObjectHeader left, ObjectHeader right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(ObjectHeader left, ObjectHeader right)
    {
        return !left.Equals(right);
    }
}
