/*
 * Wraps a Guid as a strongly typed page identifier that compares, hashes and prints purely by that
 * Guid. New pages get a key from CreateUnique, a known Guid goes through Create or the
 * constructor, and FromSerializedString reverses ToSerializedString. The serializer stores only
 * the Guid, as member 0.
 */
using System;
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly struct PageKey : IEquatable<PageKey>
{
    public sealed class Serializer : CompositeSerializer<PageKey>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
            base.RegisterMember<Guid>(0u, "Id");
        }
    }

    /// <summary>
    /// Returns a new instance on each read, but all of them are equal because they wrap Guid.Empty.
    /// IsEmpty tests for exactly this value.
    /// </summary>
    public static PageKey Empty => new PageKey(Guid.Empty);

    private string DebuggerDisplay => $"PageKey = {Id}";

    public Guid Id { get; }

    public bool IsEmpty => Id == Guid.Empty;

    public static PageKey Create(Guid guid)
    {
        return new PageKey(guid);
    }

    public static PageKey CreateUnique()
    {
        return new PageKey(Guid.NewGuid());
    }

    public static PageKey FromSerializedString(string value)
    {
        // Guid.Parse throws FormatException for text that is not a Guid and ArgumentNullException
        // for null.
        return new PageKey(Guid.Parse(value));
    }

    public PageKey(Guid id)
    {
        Id = id;
    }

    public bool Equals(PageKey other)
    {
        return Id.Equals(other.Id);
    }

    public override bool Equals(object? obj)
    {
        if (obj is PageKey s)
        {
            return Equals(s);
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

    /// <summary>
    /// Compares by value, so two keys built separately from the same Guid are equal.
    /// </summary>
    public static bool operator ==(PageKey x, PageKey y)
    {
        return x.Equals(y);
    }

    public static bool operator !=(PageKey x, PageKey y)
    {
        return !(x == y);
    }
}
