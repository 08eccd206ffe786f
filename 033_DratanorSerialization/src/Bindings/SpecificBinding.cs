/*
 * Binding fixed to one serializer type: the constructor builds a single SpecificResolver for
 * typeof(TSerializer), and GetResolver returns that same instance every time.
 */
using System;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Bindings;

internal sealed class SpecificBinding<TSerializer> : IBinding
    where TSerializer : ISerializer
{
    public SpecificBinding(SerializerContainer serializerContainer)
    {
        ArgumentNullException.ThrowIfNull(serializerContainer, nameof(serializerContainer));

        Type serializerType = typeof(TSerializer);
        _resolver = new SpecificResolver(serializerType, serializerContainer);
    }

    public IResolver GetResolver()
    {
        return _resolver;
    }

    private readonly SpecificResolver _resolver;
}
