/*
 * Finds the serializer for a type by calling SerializerContainer.ResolveOrCreate with the
 * convention resolvers' Resolve as the creation callback. By default the result then goes through
 * WrapInReferenceSerializer.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Exceptions;

namespace Dratanor.Serialization.Resolvers;

internal sealed class TypeResolver : Resolver
{
    private readonly ConventionResolverContainer _conventionResolverContainer;
    private readonly SerializerContainer _serializerContainer;

    public TypeResolver(SerializerContainer serializerContainer, ConventionResolverContainer conventionResolverContainer)
    {
        _conventionResolverContainer = conventionResolverContainer ?? throw new ArgumentNullException(nameof(conventionResolverContainer));
        _serializerContainer = serializerContainer ?? throw new ArgumentNullException(nameof(serializerContainer));
    }

    public override ISerializer Resolve(
        [DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties |
            DynamicallyAccessedMemberTypes.PublicConstructors)]
        Type type, bool wrapReferences = true)
    {
        ArgumentNullException.ThrowIfNull(type);

        try
        {
            var serializerContext = _serializerContainer.ResolveOrCreate(type, _conventionResolverContainer.Resolve);
            // Pass false to get the serializer exactly as the container returned it.
            if (wrapReferences)
            {
                serializerContext = WrapInReferenceSerializer(type, serializerContext);
            }

            return serializerContext;
        }
        catch (SerializerNotFoundException e)
        {
            throw new SerializationResolveException(e.Type, GetType());
        }
    }
}
