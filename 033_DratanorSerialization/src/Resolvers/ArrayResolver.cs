/*
 * Decides whether a type is an array and, if it is, builds an ArraySerializer from the element
 * type, the rank and an element serializer taken from the shared ResolverContainer. TryResolve is
 * the entry point, and a non-array type yields false with a null serializer.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Serializers;

namespace Dratanor.Serialization.Resolvers;

internal sealed class ArrayResolver : IConventionResolver
{
    private readonly ResolverContainer _resolverContainer;

    public ArrayResolver(ResolverContainer resolverContainer)
    {
        ArgumentNullException.ThrowIfNull(resolverContainer);

        _resolverContainer = resolverContainer;
    }

    private ISerializer? GetSerializerForArray(Type type)
    {
        Type? inner = GetArrayItemType(type);
        if (inner is null)
        {
            return null;
        }

        // Rank counts dimensions, not nesting. int[,] gives rank 2 with item type int, while
        // int[][] gives rank 1 with item type int[], which the container then resolves like any
        // other type.
        int rank = type.GetArrayRank();

        IResolver itemResolver = _resolverContainer.GetResolver(inner);
        ISerializer itemSerializer = itemResolver.Resolve(inner);

        return new ArraySerializer(inner, itemSerializer, rank);
    }

    internal static Type? GetArrayItemType(Type candidateArrayType)
    {
        ArgumentNullException.ThrowIfNull(candidateArrayType);
                
        if (!candidateArrayType.IsArray)
        {
            return null;
        }

        return candidateArrayType.GetElementType();
    }

    public bool TryResolve([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type concreteType, [NotNullWhen(true)] out ISerializer? serializer)
    {
        ArgumentNullException.ThrowIfNull(concreteType);

        serializer = GetSerializerForArray(concreteType);
        return serializer is not null;
    }
}
