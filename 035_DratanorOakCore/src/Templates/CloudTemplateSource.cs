/*
 * Holds a cloud collection's metadata as an immutable value with field-by-field equality. Its
 * crate key is built lazily from the collection id. The nested serializer persists the six
 * constructor values but not the cached key.
 */
using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Templates;

public sealed class CloudTemplateSource : ITemplateSource, IEquatable<CloudTemplateSource>
{
    /// <summary>
    /// Cache for CrateKey; it stays null until first read and is not registered for serialization.
    /// </summary>
    private ICrateKey? _crateKey;
    public CloudTemplateSource(string collectionId, string name, DateTime? lastUpdated, int templateCount, TemplateSourcePermission permissions, string templateOwnerId)
    {
        CollectionId = collectionId;
        Name = name;
        LastUpdated = lastUpdated;
        TemplateCount = templateCount;
        Permissions = permissions;
        TemplateOwnerId = templateOwnerId;
    }

    public string CollectionId { get; }
    /// <summary>
    /// The key is built from CollectionId on first access and reused after that. Because
    /// CollectionId cannot change, the cached key always matches it.
    /// </summary>
    public ICrateKey CrateKey => _crateKey ??= CloudCrateKey.Create(CollectionId);
    public DateTime? LastUpdated { get; }
    public string Name { get; }
    public TemplateSourcePermission Permissions { get; }
    public int TemplateCount { get; }
    public string TemplateOwnerId { get; }

    public bool Equals(CloudTemplateSource other)
    {
        if (other is null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // Compares all six stored values. The cached crate key is left out because it follows from
        // CollectionId.
        return CollectionId == other.CollectionId &&
            Name == other.Name &&
            LastUpdated == other.LastUpdated &&
            TemplateCount == other.TemplateCount &&
            Permissions == other.Permissions &&
            TemplateOwnerId == other.TemplateOwnerId;
    }

    public override bool Equals(object? obj)
    {
        // Null, or any object that is not a CloudTemplateSource, becomes null through the cast and
        // so compares unequal.
        return Equals(obj as CloudTemplateSource);
    }

    public override int GetHashCode()
    {
        // Hashes the same six values that Equals compares, so equal sources produce the same hash.
        return (CollectionId, Name, LastUpdated, TemplateCount, Permissions, TemplateOwnerId).GetHashCode();
    }

    public sealed class Serializer : CompositeSerializer<CloudTemplateSource>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(TemplateOwnerId));
            RegisterMember(1, nameof(CollectionId));
            RegisterMember(2, nameof(Name));
            RegisterMember(3, nameof(LastUpdated));
            RegisterMember(4, nameof(TemplateCount));
            RegisterMember(5, nameof(Permissions));
        }
    }
}
