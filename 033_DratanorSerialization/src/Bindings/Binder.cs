/*
 * Hands out IBinding objects of three kinds, dynamic through a type-info factory, specific to one
 * serializer type, and type based, and memoizes each in a BindingCache. Every method builds an
 * IBindingKey and passes the cache a lambda that constructs the binding only on a miss, so equal
 * keys share one binding instance. The containers received by the constructor are passed on to the
 * bindings and never replaced.
 */
using System;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Bindings;

internal sealed class Binder
{
    internal Binder(ITypeInfoContainer typeInfoContainer, ResolverContainer resolverContainer,
        SerializerContainer serializerContainer, ConventionResolverContainer conventionResolverContainer)
    {
        _typeInfoContainer = typeInfoContainer ?? throw new ArgumentNullException(nameof(typeInfoContainer));
        _resolverContainer = resolverContainer ?? throw new ArgumentNullException(nameof(resolverContainer));
        _serializerContainer = serializerContainer ?? throw new ArgumentNullException(nameof(serializerContainer));
        _conventionResolverContainer = conventionResolverContainer ??
                                       throw new ArgumentNullException(nameof(conventionResolverContainer));
    }

    /// <summary>
    /// The key compares the factory by reference, so repeated calls share a binding only while the
    /// type-info container keeps returning the same factory object.
    /// </summary>
    internal IBinding Dynamic()
    {
        ITypeInfoFactory factory = _typeInfoContainer.GetFactory();
        IBindingKey key = new DynamicBindingKey(factory);
        return _cache.GetOrCreateBinding(key, () => new DynamicBinding(factory, _resolverContainer));
    }

    internal IBinding Dynamic<T>() where T : ITypeAnalyzer, new()
    {
        ITypeInfoFactory factory = _typeInfoContainer.GetFactory<T>();
        IBindingKey key = new DynamicBindingKey(factory);
        return _cache.GetOrCreateBinding(key, () => new DynamicBinding(factory, _resolverContainer));
    }

    /// <summary>
    /// Keyed by typeof(T), so every call with the same serializer type returns the first
    /// SpecificBinding built for it.
    /// </summary>
    internal IBinding Specific<T>() where T : ISerializer
    {
        IBindingKey key = new SpecificBindingKey<T>();
        return _cache.GetOrCreateBinding(key, () => new SpecificBinding<T>(_serializerContainer));
    }

    internal IBinding Type()
    {
        IBindingKey key = new TypeBindingKey();
        return _cache.GetOrCreateBinding(key, () => new TypeBinding(_serializerContainer, _conventionResolverContainer));
    }

    private readonly BindingCache _cache = new();
    private readonly ConventionResolverContainer _conventionResolverContainer;
    private readonly ResolverContainer _resolverContainer;
    private readonly SerializerContainer _serializerContainer;
    private readonly ITypeInfoContainer _typeInfoContainer;
}
