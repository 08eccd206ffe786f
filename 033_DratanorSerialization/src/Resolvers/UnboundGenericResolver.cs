/*
 * Maps open generic types to factories that build serializers for their closed forms. Register
 * derives the open type that a generic serializer definition handles and stores its factory under
 * it, refusing duplicates and any registration after the FreezeLock is frozen. TryResolve takes a
 * closed generic type, looks up its definition and asks the stored registration for a serializer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Dratanor.Serialization.Resolvers;

internal sealed class UnboundGenericResolver : IConventionResolver
{
    private readonly SerializerContainer _container;
    private readonly FreezeLock _freezeLock;
    private readonly Dictionary<Type, UnboundGenericRegistration> _unboundGenericRegistrations = new();

    public UnboundGenericResolver(SerializerContainer container, FreezeLock freezeLock)
    {
        _container = container ?? throw new ArgumentNullException(nameof(container));
        _freezeLock = freezeLock ?? throw new ArgumentNullException(nameof(freezeLock));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void VerifyNonExistingRegistration(Type unboundConcreteType)
    {
        // Keyed by the handled open type, not the serializer type, so two serializers for the same
        // open type conflict.
        if (_unboundGenericRegistrations.TryGetValue(unboundConcreteType, out var existing))
        {
            throw new SerializationException($"Cannot register a new unbound generic serializer for the type '{unboundConcreteType}' because another such serializer is already registered ('{existing.SerializerType}').");
        }
    }

    public void Register([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.Interfaces)] Type unboundSerializerType, Func<Type, ISerializer> serializerFactory)
    {
        ArgumentNullException.ThrowIfNull(unboundSerializerType);
        ArgumentNullException.ThrowIfNull(serializerFactory);

        // A closed serializer type is rejected.
        if (!unboundSerializerType.IsGenericTypeDefinition)
        {
            throw new ArgumentException($"The serializer type '{unboundSerializerType}' must be an unbound generic type, i.e. a type without the type parameters specified.");
        }

        _freezeLock.ThrowIfFrozen();

        _container.VerifySerializerType(unboundSerializerType);

        // The type the serializer handles is reduced to its generic definition, which becomes the
        // lookup key.
        var serializerConcreteType = SerializerContainer.GetConcreteType(unboundSerializerType);
        var unboundConcreteType = serializerConcreteType.GetGenericTypeDefinition();
        var registration = new UnboundGenericRegistration(unboundConcreteType, unboundSerializerType, serializerFactory);

        VerifyNonExistingRegistration(unboundConcreteType);

        _unboundGenericRegistrations.Add(unboundConcreteType, registration);
    }

    [RequiresUnreferencedCode("MakeGenericType on Generic Argument Type")]
    public bool TryResolve(
        [DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties |
            DynamicallyAccessedMemberTypes.PublicConstructors)]
        Type concreteType, [NotNullWhen(true)] out ISerializer? serializer)
    {
        // Non-generic types and open definitions are declined by returning false.
        if (!concreteType.IsGenericType || concreteType.IsGenericTypeDefinition)
        {
            serializer = null;
            return false;
        }

        // Example: a serializer registered for the open List<> type matches List<int>, because
        // GetGenericTypeDefinition of List<int> is List<>.
        var unboundConcreteType = concreteType.GetGenericTypeDefinition();
        if (!_unboundGenericRegistrations.TryGetValue(unboundConcreteType, out var registration))
        {
            serializer = null;
            return false;
        }

        // The registration receives the closed type, so one registration serves every set of type
        // arguments.
        serializer = registration.GetSerializer(concreteType);
        return true;
    }
}
