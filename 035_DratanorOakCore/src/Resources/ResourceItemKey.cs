/*
 * Identifies a resource by a byte sequence held as an optional ImmutableByteArray. That sequence
 * can be a content hash, the bytes of a GUID, the UTF-8 bytes of a text identifier, or bytes
 * parsed from hex. Equality and hashing look only at those bytes, so keys built from the same
 * bytes match no matter which factory made them. The hex and string identifiers turn the bytes
 * back into text, and the serializer lifts two older layouts into the current optional form.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Dratanor.Library.Conversion;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Resources;

[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
public struct ResourceItemKey : IEquatable<ResourceItemKey>
{
    /// <summary>
    /// Holds no byte array at all, unlike a key created from zero bytes.
    /// </summary>
    public static ResourceItemKey Empty => new(null);

    public static ResourceItemKey CreateFromContent(ImmutableByteArray content)
    {
        return Create(content.ToHash());
    }

    public static ResourceItemKey Create(Guid guid)
    {
        return new ResourceItemKey(ImmutableByteArray.Create(guid));
    }

    public static ResourceItemKey Create(ImmutableByteArray contentHash)
    {
        return new ResourceItemKey(contentHash);
    }

    public static ResourceItemKey Create(string identifier)
    {
        return new ResourceItemKey(ImmutableByteArray.Create(Encoding.UTF8.GetBytes(identifier)));
    }

    public static ResourceItemKey CreateUnique()
    {
        return Create(Guid.NewGuid());
    }

    public static ResourceItemKey FromHexIdentifier(string hexIdentifier)
    {
        return new ResourceItemKey(ImmutableByteArray.Create(HexConverter.FromHex(hexIdentifier)));
    }

    private ResourceItemKey(Maybe<ImmutableByteArray> contentHash)
    {
        ContentHash = contentHash;
    }

    private string DebuggerDisplay => ToString();

    public Maybe<ImmutableByteArray> ContentHash { get; }

    /// <summary>
    /// A key counts as empty both when it has no bytes at all and when its array has zero length.
    /// </summary>
    public bool IsEmpty => ContentHash.HasValue ? ContentHash.Value.Length == 0 : true;

    public bool Equals(ResourceItemKey other)
    {
        return ContentHash.Equals(other.ContentHash);
    }

    public override bool Equals(object? obj)
    {
        return obj is ResourceItemKey other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Keys without bytes all hash to 0, matching Equals, which treats any two such keys as
        // equal.
        if (!ContentHash.HasValue)
            return 0;

        var hashCode = new HashCode();
        hashCode.Add(ContentHash.Value);
        return hashCode.ToHashCode();
    }

    public string ToHexIdentifier()
    {
        // Uses no separator between bytes, so FromHexIdentifier can parse the output back into the
        // same key.
        return ContentHash.HasValue ? HexConverter.ToHex(ContentHash.Value.AsSpan(), "") : string.Empty;
    }

    public string ToStringIdentifier()
    {
        // Yields readable text only for keys made from a string; a hash or GUID decodes to
        // arbitrary characters.
        return ContentHash.HasValue ? Encoding.UTF8.GetString(ContentHash.Value.AsSpan()) : string.Empty;
    }

    public override string ToString()
    {
        var sb = new StringBuilder("Resource key = ");
        if (ContentHash.HasValue == false)
        {
            sb.Append("<empty>");
            return sb.ToString();
        }

        var hash = ContentHash.Value;

        // Shows up to five bytes as decimal numbers, each followed by a space. For example, bytes
        // 1,2,3,4,5,6 print as "Resource key = 1 2 3 4 5 ...".
        foreach (var c in hash.Take(5))
            sb.Append($"{c} ");

        if (hash.Length > 5)
            sb.Append("...");

        return sb.ToString();
    }

    public static bool operator ==(ResourceItemKey x, ResourceItemKey y) => x.Equals(y);
    public static bool operator !=(ResourceItemKey x, ResourceItemKey y) => !(x == y);
    
    public sealed class Serializer : CompositeSerializer<ResourceItemKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMigration<byte[]>(0);
            RegisterMigration<ImmutableByteArray>(1);
            RegisterMember<Maybe<ImmutableByteArray>>(2, nameof(ContentHash));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data that already has the current member needs no conversion.
            if (message.IsExplicitlySet(2))
                return;

            if (message.IsExplicitlySet(0))
            {
                // The oldest layout stored a plain byte array, which is wrapped and stored as a
                // present value.
                var bytes = ImmutableByteArray.Create(message.GetMemberValue<byte[]>(0));
                message.OverwriteValue(2, new Maybe<ImmutableByteArray>(bytes));
            }
            else
            {
                // Otherwise the middle layout's ImmutableByteArray is converted through an
                // explicit cast to the optional form.
                var hash = (Maybe<ImmutableByteArray>) message.GetMemberValue<ImmutableByteArray>(1);
                message.OverwriteValue(2, hash);
            }
        }
    }
}
