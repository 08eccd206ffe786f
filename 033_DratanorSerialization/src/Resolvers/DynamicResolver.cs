/*
 * Provides the runtime lookups that dynamic serialization needs: type information from the type
 * info factory, and a serializer for a concrete type, given either directly or as a DynamicType
 * identifier decoded by the factory's type analyzer.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.References;

namespace Dratanor.Serialization.Resolvers;

public sealed class DynamicResolver
{
    private readonly ResolverContainer _resolverContainer;
    private readonly ITypeInfoFactory _typeInfoFactory;

    internal DynamicResolver(ITypeInfoFactory typeInfoFactory, ResolverContainer resolverContainer)
    {
        _typeInfoFactory = typeInfoFactory ?? throw new ArgumentNullException(nameof(typeInfoFactory));
        _resolverContainer = resolverContainer ?? throw new ArgumentNullException(nameof(resolverContainer));
    }

    internal ObjectContainer GetTypeInformation(Type type, KeyGenerator keyGenerator)
    {
        return _typeInfoFactory.GetTypeInformation(type, keyGenerator);
    }
    [RequiresUnreferencedCode("Type.GetType(string) may not be able to find the type")]
    internal ISerializer ResolveSerializer(DynamicType dynamicType)
    {
        // The analyzer turns the stored identifier into a Type, and with
        // AssemblyQualifiedTypeAnalyzer an unknown identifier throws a SerializationException.
        Type type = dynamicType.FindType(_typeInfoFactory.TypeAnalyzer);
        return ResolveSerializer(type);
    }
    internal ISerializer ResolveSerializer([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type type)
    {
        ArgumentNullException.ThrowIfNull(type);

        // Passing false as isRootType makes the container replace a DynamicBinding with the
        // default binding, so the decoded type is not sent back to dynamic handling; the
        // serializer also comes back without a reference wrapper.
        IResolver resolver = _resolverContainer.GetResolver(type, false);
        ISerializer serializer = resolver.Resolve(type, false);

        return serializer;
    }
}
