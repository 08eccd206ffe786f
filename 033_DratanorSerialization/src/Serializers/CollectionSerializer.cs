/*
 * Binds Collection<TItem> to a composite serializer whose only configuration is registering as a
 * collection.
 */
using System.Collections.ObjectModel;
using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization.Serializers;

internal sealed class CollectionSerializer<TItem> : CompositeSerializer<Collection<TItem>>
{
    protected override void Configure()
    {
        RegisterAsCollection();
    }
}
