/*
 * Wraps a Guid as a value-type design key. Equality, hashing and both string forms depend only on
 * that Guid. The nested serializer stores just the Id as member 0 and skips the constructor when
 * reading.
 */
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly struct DesignKey : IEquatable<DesignKey>
{
    private string DebuggerDisplay => $"DesignKey = {Id}";

    /// <summary>
    /// Empty wraps Guid.Empty, the same value IsEmpty tests, so default(DesignKey) is also empty.
    /// </summary>
    public static DesignKey Empty => new(Guid.Empty);

    public static DesignKey Create(Guid guid)
    {
        return new DesignKey(guid);
    }

    public static DesignKey CreateUnique()
    {
        return new DesignKey(Guid.NewGuid());
    }

    /// <summary>
    /// Guid.Parse throws on text that is not a valid Guid. Text produced by ToSerializedString
    /// parses back to an equal key.
    /// </summary>
    public static DesignKey FromSerializedString(string value)
    {
        return new DesignKey(Guid.Parse(value));
    }

    public DesignKey(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; }

    public bool IsEmpty => Id == Guid.Empty;

    public bool Equals(DesignKey other)
    {
        return Id.Equals(other.Id);
    }

    public override bool Equals(object? obj)
    {
        if (obj is DesignKey other)
        {
            return Equals(other);
        }

        return false;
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

    public static bool operator ==(DesignKey x, DesignKey y)
    {
        return x.Equals(y);
    }

    public static bool operator !=(DesignKey x, DesignKey y)
    {
        return !(x == y);
    }

    public sealed class Serializer : CompositeSerializer<DesignKey>
    {
        protected override void Configure()
        {
            // With the constructor skipped, Id is filled directly from member 0 when the key is
            // read.
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(DesignKey.Id));
        }
    }
}
