using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;
using System.Diagnostics;

namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// Unique key that stays the same across clones.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay, nq}")]
public struct FilterKey :
    IEquatable<FilterKey>
{
    /// <summary>
    /// Gets the empty key, which represents a filter which has no key.
    /// </summary>
    public static FilterKey Empty => new(Guid.Empty);

    /// <summary>
    /// Creates a key with the specified <paramref name="guid"/>.
    /// </summary>
    public static FilterKey Create(Guid guid)
    {
        return new(guid);
    }

    /// <summary>
    /// Creates a unique key.
    /// </summary>
    public static FilterKey CreateUnique()
    {
        return new(Guid.NewGuid());
    }

    public static FilterKey FromSerializedString(string value)
    {
        // Guid.Parse throws on null or on text that is not a Guid, so only strings from
        // ToSerializedString round-trip.
        return new(Guid.Parse(value));
    }

    public FilterKey(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// Shows the Guid in the debugger view, named by the DebuggerDisplay attribute on the struct.
    /// </summary>
    string DebuggerDisplay => $"FilterKey = {Id}";

    /// <summary>
    /// Gets the underlying <see cref="Guid"/>.
    /// </summary>
    public Guid Id { get; }

    /// <summary>
    /// Gets whether the key is empty.
    /// </summary>
    public bool IsEmpty => Id == Guid.Empty;

    /// <summary>
    /// Keys compare only by Guid, so every default FilterKey equals Empty and reports IsEmpty.
    /// </summary>
    public bool Equals(FilterKey other)
    {
        return Id.Equals(other.Id);
    }

    public override bool Equals(object? obj)
    {
        return obj is FilterKey key && Equals(key);
    }

    /// <summary>
    /// Hashes the same Guid that Equals compares, keeping keys usable in dictionaries and sets.
    /// </summary>
    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public string ToSerializedString()
    {
        // Uses the default Guid format, which FromSerializedString parses back to an equal key.
        return Id.ToString();
    }

    public override string ToString()
    {
        return Id.ToString();
    }

    public static bool operator ==(FilterKey x, FilterKey y)
    {
        return x.Equals(y);
    }

    public static bool operator !=(FilterKey x, FilterKey y)
    {
        return !(x == y);
    }

    public sealed class Serializer : CompositeSerializer<FilterKey>
    {
        protected override void Configure()
        {
            // Id is written directly on read, bypassing the FilterKey constructor.
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(Id));
        }
    }
}
