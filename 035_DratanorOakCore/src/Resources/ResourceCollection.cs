/*
 * Holds resource items in an immutable dictionary keyed by each item's own key, and resolves
 * syntax references against it. Adding, bulk adding and removing never touch the existing
 * instance; each returns a collection built over the updated dictionary, so instances can be
 * shared freely. FindItem gives a tolerant Maybe lookup, while ResolveReference is strict and
 * ValidateReference tells whether it would succeed. The nested serializer stores the dictionary as
 * member 1 and hands data from the older slot 0 to the migrator.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Resources;

public sealed class ResourceCollection : ISyntaxExternalReferenceResolver<ResourceItemKey, IResourceItem>,
    IDataEquatable<ResourceCollection>
{
    private readonly ImmutableDictionary<ResourceItemKey, IResourceItem> _resourceItems;

    public static ResourceCollection Create(params IEnumerable<IResourceItem> items)
    {
        // Two different items that share a key make the dictionary build throw, whereas
        // AddResources lets the later item win.
        return new ResourceCollection(items.ToImmutableDictionary(x => x.Key));
    }

    public static ResourceCollection Create(ImmutableDictionary<ResourceItemKey, IResourceItem> items)
    {
        return new ResourceCollection(items);
    }

    public ResourceCollection(ImmutableDictionary<ResourceItemKey, IResourceItem> resources)
    {
        _resourceItems = resources ?? throw new ArgumentNullException(nameof(resources));
    }

    public ResourceCollection AddResource(IResourceItem resourceItem)
    {
        // SetItem replaces any item already stored under the same key instead of failing.
        return new ResourceCollection(_resourceItems.SetItem(resourceItem.Key, resourceItem));
    }

    public ResourceCollection AddResources(IEnumerable<IResourceItem> resources)
    {
        // SetItems overwrites existing entries with matching keys, and among the new items the
        // last one with a given key wins.
        return resources
            .Select(x => new KeyValuePair<ResourceItemKey, IResourceItem>(x.Key, x))
            .Pipe(_resourceItems.SetItems)
            .Pipe(Create);
    }

    public ResourceCollection RemoveResource(ResourceItemKey key)
    {
        var dictionary = _resourceItems.Remove(key);
        // Remove hands back the same dictionary when the key is absent, so the current instance is
        // reused and later IsDataEqual calls hit the reference shortcut.
        return ReferenceEquals(dictionary, _resourceItems) ? this : new ResourceCollection(dictionary);
    }

    public Maybe<IResourceItem> FindItem(ResourceItemKey key)
    {
        return _resourceItems.TryGetValue(key, out var v) ? new Maybe<IResourceItem>(v) : Maybe<IResourceItem>.Empty;
    }

    public Maybe<T> FindItem<T>(ResourceItemKey key) where T : class, IResourceItem
    {
        // A stored item of a different type gives Empty, the same result as a missing key.
        return _resourceItems.TryGetValue(key, out var v) && v is T t ? new Maybe<T>(t) : Maybe<T>.Empty;
    }

    public IEnumerable<IResourceItem> GetAll()
    {
        return _resourceItems.Values;
    }

    public IEnumerable<T> GetResourceItemsOfType<T>()
    {
        return _resourceItems.Values.OfType<T>();
    }

    public bool IsDataEqual(ResourceCollection? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        return other is not null && other._resourceItems.IsSequenceDataEqual(_resourceItems);
    }

    public IResourceItem ResolveReference(ResourceItemKey key)
    {
        // The indexer throws KeyNotFoundException for an unknown key.
        return _resourceItems[key];
    }

    public override string ToString()
    {
        return $"Resource Collection with {_resourceItems.Count} resouce item(s)";
    }

    public bool ValidateReference(ResourceItemKey key)
    {
        return _resourceItems.ContainsKey(key);
    }

    public static ResourceCollection Empty { get; } =
        new(ImmutableDictionary<ResourceItemKey, IResourceItem>.Empty);

    public sealed class Serializer : CompositeSerializer<ResourceCollection>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Slot 0 is read only for migration and is never written back.
            RegisterMigration<ImmutableDictionary<ResourceItemKey, IResourceItem>>(0);
            RegisterMember<ImmutableDictionary<ResourceItemKey, IResourceItem>>(1, nameof(_resourceItems));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Passes legacy slot 0 and current slot 1 to the shared migrator, which fills the
            // dictionary member.
            ResourceMigrator.MigrateFromLegacy<ImmutableDictionary<ResourceItemKey, IResourceItem>>(message, 0, 1);
        }
    }
}
