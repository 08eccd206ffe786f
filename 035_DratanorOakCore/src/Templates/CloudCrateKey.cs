/*
 * Wraps a template collection id as a value-type key compared by ordinal string equality. Create
 * rejects null, empty or whitespace ids, and the nested serializer stores the id as the key's only
 * member.
 */
using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Key of a crate of cloud templates: the id of its template collection.
/// </summary>
[DebuggerDisplay("{DebuggerDisplay, nq}")]
public readonly struct CloudCrateKey : ICrateKey, IEquatable<CloudCrateKey>
{
    private CloudCrateKey(string collectionId) => CollectionId = collectionId;

    public static CloudCrateKey Create(string collectionId)
    {
        if (string.IsNullOrWhiteSpace(collectionId))
        {
            throw new ArgumentException("Collection id cannot be empty", nameof(collectionId));
        }

        return new CloudCrateKey(collectionId);
    }

    private string DebuggerDisplay => "CloudCrateKey = " + CollectionId;

    public string CollectionId { get; }

    public bool Equals(CloudCrateKey other) => string.Equals(CollectionId, other.CollectionId);

    public override bool Equals(object? obj) => obj is CloudCrateKey key && Equals(key);

    /// <summary>
    /// A default key has a null id; it hashes to 0 and equals only another default key.
    /// </summary>
    public override int GetHashCode() => CollectionId?.GetHashCode() ?? 0;

    public override string ToString() => CollectionId;

    public sealed class Serializer : CompositeSerializer<CloudCrateKey>
    {
        protected override void Configure()
        {
            // Members are filled without a constructor call, so the blank-id check in Create does
            // not run on deserialized keys.
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(CollectionId));
        }
    }
}
