/*
 * Identifies a page object by a wrapped Guid; equality, hashing, text and the operators are all
 * defined by that Guid alone. New objects get a random key from CreateUnique. ToSerializedString
 * and FromSerializedString round-trip the key through the Guid's default string form. The
 * serializer writes only the Guid, as member 0.
 */
using System;
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly struct PageObjectKey : IEquatable<PageObjectKey>
{
    public sealed class Serializer : CompositeSerializer<PageObjectKey>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
            base.RegisterMember<Guid>(0u, "Id");
        }
    }

    /// <summary>
    /// Created once and reused. IsEmpty is true exactly for keys equal to this one.
    /// </summary>
    public static PageObjectKey Empty { get; } = new PageObjectKey(Guid.Empty);

    private string DebuggerDisplay => $"PageObjectKey = {Id}";

    public Guid Id { get; }

    public bool IsEmpty => Id == Guid.Empty;

    public static PageObjectKey Create(Guid guid)
    {
        return new PageObjectKey(guid);
    }
    
    public static PageObjectKey CreateUnique()
    {
        return new PageObjectKey(Guid.NewGuid());
    }

    public static PageObjectKey FromSerializedString(string value)
    {
        // Throws FormatException on malformed text and ArgumentNullException on null, so callers
        // reading untyped input have to handle both.
        return new PageObjectKey(Guid.Parse(value));
    }

    public PageObjectKey(Guid id)
    {
        Id = id;
    }

    public bool Equals(PageObjectKey other)
    {
        return Id.Equals(other.Id);
    }

    public override bool Equals(object? obj)
    {
        if (obj is PageObjectKey s)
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
    /// Delegates to Equals, so == and != agree with the IEquatable implementation.
    /// </summary>
    public static bool operator ==(PageObjectKey x, PageObjectKey y)
    {
        return x.Equals(y);
    }

    public static bool operator !=(PageObjectKey x, PageObjectKey y)
    {
        return !(x == y);
    }
}
