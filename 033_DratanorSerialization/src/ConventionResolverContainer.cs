/*
 * Keeps an ordered list of convention resolvers, at most one per concrete resolver type, and asks
 * them in order for a serializer for a concrete type. New resolvers are refused once the shared
 * freeze lock is frozen, but resolving does not check the lock.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization;

internal sealed class ConventionResolverContainer(FreezeLock freezeLock)
{
    private readonly FreezeLock _freezeLock = freezeLock ?? throw new ArgumentNullException(nameof(freezeLock));
    private readonly List<IConventionResolver> _conventionResolvers = [];

    public void Register(IConventionResolver resolver)
    {
        _freezeLock.ThrowIfFrozen();

        // A null resolver fails here at GetType, before the list is searched.
        var resolverType = resolver.GetType();
        // Duplicates are matched by exact runtime type, so two instances of one class conflict
        // while a subclass of a registered resolver does not.
        var found = _conventionResolvers.Exists(r => r.GetType() == resolverType);
        if (found)
            throw new SerializationException(
                $"Cannot register a convention resolver of type {resolverType} because a resolver of that type is already registered.");

        _conventionResolvers.Add(resolver);
    }

    public ISerializer Resolve([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type concreteType)
    {
        // The first resolver whose TryResolve succeeds wins, so earlier registrations take
        // precedence.
        foreach (var resolver in _conventionResolvers)
        {
            if (resolver.TryResolve(concreteType, out var serializer))
                return serializer;
        }

        // Reached when no resolver claims the type, including when none are registered.
        throw new Exceptions.SerializerNotFoundException(concreteType);
    }
}
