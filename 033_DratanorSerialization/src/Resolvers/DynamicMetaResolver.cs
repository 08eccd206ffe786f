/*
 * Resolves every type to a new DynamicSerializer that shares one DynamicResolver built from the
 * given factory and container, so the concrete type is worked out by that DynamicResolver, not
 * here.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization.Resolvers;

internal sealed class DynamicMetaResolver : Resolver
{
    private readonly DynamicResolver _dynamicResolver;

    public DynamicMetaResolver(ITypeInfoFactory typeInfoFactory, ResolverContainer resolverContainer)
    {
        ArgumentNullException.ThrowIfNull(typeInfoFactory);
        ArgumentNullException.ThrowIfNull(resolverContainer);

        _dynamicResolver = new(typeInfoFactory, resolverContainer);
    }

    public override ISerializer Resolve([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type type, bool wrapReferences = true)
    {
        ArgumentNullException.ThrowIfNull(type);

        // After the null check, both the type and wrapReferences are ignored.
        return new References.DynamicSerializer(_dynamicResolver);
    }
}
