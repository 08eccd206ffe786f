/*
 * Binding that builds one TypeResolver from the serializer and convention resolver containers at
 * construction and returns it on every call.
 */
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Bindings;

internal sealed class TypeBinding : IBinding
{
    public TypeBinding(SerializerContainer serializerContainer, ConventionResolverContainer conventionResolverContainer)
    {
        _resolver = new TypeResolver(serializerContainer, conventionResolverContainer);
    }

    public IResolver GetResolver()
    {
        return _resolver;
    }

    private readonly TypeResolver _resolver;
}
