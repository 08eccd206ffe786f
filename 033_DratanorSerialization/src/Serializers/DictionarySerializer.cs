/*
 * Binds Dictionary<TKey, TValue> to a composite serializer that is configured only by registering
 * as a collection.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization.Serializers;

internal sealed class DictionarySerializer<TKey, TValue> : CompositeSerializer<Dictionary<TKey, TValue>>
{
    protected override void Configure()
    {
        RegisterAsCollection();
    }
}
