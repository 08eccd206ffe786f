/*
 * Identifies a value axis by a Guid, and takes its equality, hashing and text from that Guid
 * alone. The empty key uses Guid.Empty, CreateUnique draws a fresh random Guid, and the nested
 * serializer writes only the Id.
 */
using System;

namespace Dratanor.Oak.Core.Modification.Modifiers;

[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay, nq}")]
public struct ValueAxisKey : IEquatable<ValueAxisKey>
{
    public static ValueAxisKey Empty => new ValueAxisKey(Guid.Empty);
    public static ValueAxisKey CreateUnique() => new ValueAxisKey(Guid.NewGuid());


    public ValueAxisKey(Guid id)
    {
        Id = id;
    }


    private string DebuggerDisplay => $"ValueAxisKey = {Id.ToString()}";

    public Guid Id { get; }
    /// <summary>
    /// A default-constructed struct also holds Guid.Empty, so default(ValueAxisKey) reports IsEmpty
    /// and equals Empty.
    /// </summary>
    public bool IsEmpty => Id == Guid.Empty;


    public bool Equals(ValueAxisKey other) => Id.Equals(other.Id);
    public override bool Equals(object? obj)
    {
        if (obj is ValueAxisKey key) return Equals(key);
        return false;
    }
    public override int GetHashCode() => Id.GetHashCode();
    public override string ToString() => Id.ToString();
    public static bool operator ==(ValueAxisKey x, ValueAxisKey y) => x.Equals(y);
    public static bool operator !=(ValueAxisKey x, ValueAxisKey y) => !(x == y);

    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<ValueAxisKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<Guid>(0, nameof(Id));
        }
    }
}
