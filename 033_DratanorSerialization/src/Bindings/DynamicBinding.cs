/*
 * Binding that pairs a type-info factory with the resolver container and turns them into a
 * DynamicMetaResolver on request.
 */
using System;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Bindings;

internal sealed class DynamicBinding : IBinding
{
    public DynamicBinding(ITypeInfoFactory typeInfoFactory, ResolverContainer resolverContainer)
    {
        _typeInfoFactory = typeInfoFactory ?? throw new ArgumentNullException(nameof(typeInfoFactory));
        _resolverContainer = resolverContainer ?? throw new ArgumentNullException(nameof(resolverContainer));
    }

    /// <summary>
    /// Builds a fresh DynamicMetaResolver on every call instead of keeping one.
    /// </summary>
    public IResolver GetResolver()
    {
        return new DynamicMetaResolver(_typeInfoFactory, _resolverContainer);
    }

    private readonly ResolverContainer _resolverContainer;
    private readonly ITypeInfoFactory _typeInfoFactory;
}
