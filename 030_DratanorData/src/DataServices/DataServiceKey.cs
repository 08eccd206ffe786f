/*
 * Wraps a Guid as a value-type identifier for data services, with equality, hashing and string
 * output all taken from that Guid. A key is built from a given Guid, a new random one or a parsed
 * string, and the nested serializer stores the Guid as member 0.
 */
using System;
using System.Diagnostics;

using Dratanor.Serialization.Composites;

namespace Dratanor.Data.DataServices;

[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
public struct DataServiceKey : IEquatable<DataServiceKey>
{
    public static DataServiceKey Empty => new(Guid.Empty);

    public static DataServiceKey Create(Guid guid)
    {
        return new(guid);
    }

    public static DataServiceKey CreateUnique()
    {
        return new(Guid.NewGuid());
    }

    /// <summary>
    /// Guid.Parse throws on null or badly formatted text; a string from ToSerializedString parses
    /// back to an equal key.
    /// </summary>
    public static DataServiceKey FromSerializedString(string value)
    {
        return new(Guid.Parse(value));
    }

    public DataServiceKey(Guid id)
    {
        Id = id;
    }

    private string DebuggerDisplay => $"{nameof(DataServiceKey)} = {Id}";

    public Guid Id { get; }

    /// <summary>
    /// default(DataServiceKey) also holds Guid.Empty, so it reports empty and equals Empty.
    /// </summary>
    public bool IsEmpty => Id == Guid.Empty;

    public bool Equals(DataServiceKey other)
    {
        return Id.Equals(other.Id);
    }

    public override bool Equals(object? obj)
    {
        return obj is DataServiceKey other && Equals(other);
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public string ToSerializedString()
    {
        return Id.ToString();
    }

    public override string ToString()
    {
        return Id.ToString();
    }

    public static bool operator ==(DataServiceKey x, DataServiceKey y)
    {
        return x.Equals(y);
    }

    public static bool operator !=(DataServiceKey x, DataServiceKey y)
    {
        return !(x == y);
    }

    public sealed class Serializer : CompositeSerializer<DataServiceKey>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
            base.RegisterMember<Guid>(0, nameof(Id));
        }
    }
}
