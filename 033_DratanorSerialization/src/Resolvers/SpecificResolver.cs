/*
 * Resolves any type to one fixed serializer type fetched from the SerializerContainer, and by
 * default wraps it for reference handling.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Serialization.Exceptions;

namespace Dratanor.Serialization.Resolvers;

internal sealed class SpecificResolver : Resolver
{
    private readonly SerializerContainer _serializerContainer;
    private readonly Type _serializerType;

    internal SpecificResolver(Type serializerType, SerializerContainer serializerContainer)
    {
        ArgumentNullException.ThrowIfNull(serializerType);
        ArgumentNullException.ThrowIfNull(serializerContainer);

        // Checked once when the resolver is created, so a serializer type that does not implement
        // ISerializer<> fails at that point rather than on first use.
        if (!typeof(ISerializer<>).IsAssignableFromOpenGeneric(serializerType))
        {
            throw new SerializationException($"Cannot specify {serializerType} as a serializer because the type does not inherit from '{typeof(ISerializer<>)}'.");
        }

        _serializerType = serializerType;
        _serializerContainer = serializerContainer;
    }

    public override ISerializer Resolve([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type type, bool wrapReferences = true)
    {
        ArgumentNullException.ThrowIfNull(type);
        
        try
        {
            ISerializer serializer = _serializerContainer.ResolveSpecific(_serializerType);
            // DynamicResolver passes false to get the bare serializer; by default reference types
            // get a ReferenceSerializer around it.
            if (wrapReferences)
            {
                serializer = WrapInReferenceSerializer(type, serializer);
            }
            return serializer;
        }
        catch (SpesificSerializerNotFoundException exception)
        {
            // The container's not-found exception is replaced by a SerializationResolveException
            // that carries the missing type and this resolver's type, without keeping the original
            // as inner exception.
            throw new SerializationResolveException(exception.Type, GetType());
        }
    }
}
