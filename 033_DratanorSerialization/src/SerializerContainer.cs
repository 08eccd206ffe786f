/*
 * Holds serializer registrations in two maps: defaults keyed by the type a serializer handles, and
 * registrations keyed by the serializer's own type. Each Register method checks the freeze lock
 * and then fills one or both maps, throwing on a duplicate key. A lookup either fetches a
 * serializer by its serializer type, or fetches one by handled type and creates and stores a
 * default on demand.
 */
using Dratanor.Foundation;
using Dratanor.Serialization.Exceptions;
using Dratanor.Serialization.Serializers;

using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Dratanor.Serialization;

internal sealed class SerializerContainer
{
    private readonly FreezeLock _freezeLock;

    /// <summary>
    /// Maps a handled type to its default registration; ResolveOrCreate can also add entries here.
    /// </summary>
    private readonly ConcurrentDictionary<Type, Registration> _defaultRegistrations = new ConcurrentDictionary<Type, Registration>();
    /// <summary>
    /// Maps a serializer type to its registration; RegisterNonDefault fills only this map, so those
    /// serializers are reachable only through ResolveSpecific and ExportRegistrations.
    /// </summary>
    private readonly ConcurrentDictionary<Type, Registration> _serializers = new ConcurrentDictionary<Type, Registration>();

    public SerializerContainer(FreezeLock freezeLock)
    {
        _freezeLock = freezeLock ?? throw new ArgumentNullException(nameof(freezeLock));
    }

    private void RegisterConcreteByType(Type concreteType, Registration registration)
    {
        // TryAdd fails when the key already exists, so each handled type can have at most one
        // default.
        if (!_defaultRegistrations.TryAdd(concreteType, registration))
        {
            throw new SerializationException($"Cannot register a new default serializer for the type '{concreteType}' because a default serializer is already registered ('{registration.SerializerType}').");
        }
    }

    private void RegisterSerializerByType(Type serializerType, Registration registration)
    {
        if (!_serializers.TryAdd(serializerType, registration))
        {
            throw new SerializationException($"The serializer '{serializerType}' has already been registered.");
        }
    }

    /// <summary>
    /// Copies only the by-serializer-type map, so defaults created by ResolveOrCreate are not
    /// included.
    /// </summary>
    internal ImmutableDictionary<Type, Registration> ExportRegistrations() => _serializers.ToImmutableDictionary();

    internal static Type GetConcreteType([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.Interfaces)] Type serializerType)
    {
        // Takes the type argument of the first closed ISerializer<> interface that GetInterfaces
        // returns; for example, a serializer implementing ISerializer<int> yields int.
        var concreteType = serializerType
            .GetInterfaces()
            .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ISerializer<>))
            .Select(i => i.GetGenericArguments()[0])
            .FirstOrDefault();

        if (concreteType is null)
        {
            throw new SerializationException($"Could not find the concrete type of the serializer '{serializerType}', i.e. the type this serializer handles. Make sure the serializer type inherits from the '{typeof(ISerializer<>)}' interface.");
        }

        return concreteType;
    }

    /// <summary>
    /// Registers under the serializer type only and leaves the default for its handled type
    /// untouched.
    /// </summary>
    public void RegisterNonDefault<TSerializer>(Func<TSerializer> instanceFactory)
        where TSerializer : class, ISerializer
    {
        ArgumentNullException.ThrowIfNull(instanceFactory);

        _freezeLock.ThrowIfFrozen();

        var serializerType = typeof(TSerializer);
        var registration = new FactoryRegistration<TSerializer>(instanceFactory);

        RegisterSerializerByType(serializerType, registration);
    }

    /// <summary>
    /// Adds the default entry before the by-serializer entry; configuration is not null-checked
    /// here and is handed to the registration as given.
    /// </summary>
    public void Register<T>(ISerializer<T> instance, Action configuration)
    {
        ArgumentNullException.ThrowIfNull(instance);

        _freezeLock.ThrowIfFrozen();

        var concreteType = typeof(T);
        var registration = new InstanceRegistration(instance, configuration);

        RegisterConcreteByType(concreteType, registration);
        RegisterSerializerByType(registration.SerializerType, registration);
    }

    public void Register<TSerializer, T>(Func<TSerializer> instanceFactory)
        where TSerializer : class, ISerializer<T>
    {
        ArgumentNullException.ThrowIfNull(instanceFactory);

        _freezeLock.ThrowIfFrozen();

        var serializerType = typeof(TSerializer);
        var registration = new FactoryRegistration<TSerializer>(instanceFactory);

        // Verification runs before either map is touched, so a rejected type leaves both maps
        // unchanged.
        VerifySerializerType(serializerType);

        var concreteType = typeof(T);

        RegisterConcreteByType(concreteType, registration);
        RegisterSerializerByType(serializerType, registration);
    }

    /// <summary>
    /// Registers a serializer as the default one of the type its <see cref="ISerializer{T}"/> names.
    /// </summary>
    public void Register<TSerializer>(Func<TSerializer> instanceFactory)
        where TSerializer : class, ISerializer
    {
        ArgumentNullException.ThrowIfNull(instanceFactory);
        _freezeLock.ThrowIfFrozen();

        var serializerType = typeof(TSerializer);
        var registration = new FactoryRegistration<TSerializer>(instanceFactory);
        // The handled type comes from the serializer's ISerializer<> interface rather than from a
        // type argument, and GetConcreteType throws before anything is registered if no such
        // interface exists.
        var concreteType = GetConcreteType(serializerType);
        RegisterConcreteByType(concreteType, registration);
        RegisterSerializerByType(serializerType, registration);
    }

    public ISerializer ResolveOrCreate(Type concreteType, Func<Type, ISerializer> factory)
    {
        ArgumentNullException.ThrowIfNull(concreteType);
        ArgumentNullException.ThrowIfNull(factory);

        // Unlike the Register methods, this does not check the freeze lock. If threads race on the
        // same type, GetOrAdd may call the lambda, and so factory, more than once, but it stores
        // only one registration. The created serializer is never added to the by-serializer map.
        return _defaultRegistrations.GetOrAdd(concreteType, t => new InstanceRegistration(factory(t), null))
            .GetSerializer();
    }

    public ISerializer ResolveSpecific(Type serializerType)
    {
        ArgumentNullException.ThrowIfNull(serializerType);

        // Looks up by serializer type only, so defaults created by ResolveOrCreate are not found
        // here; a miss throws SpesificSerializerNotFoundException.
        if (_serializers.TryGetValue(serializerType, out var serializer))
        {
            return serializer.GetSerializer();
        }

        throw new SpesificSerializerNotFoundException(serializerType);
    }

    /// <summary>
    /// Throws unless type passes the IsAssignableFromOpenGeneric check against ISerializer&lt;&gt;.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void VerifySerializerType(Type type)
    {
        ArgumentNullException.ThrowIfNull(type);

        if (!typeof(ISerializer<>).IsAssignableFromOpenGeneric(type))
        {
            throw new SerializationException($"Cannot register '{type}' as a serializer. All serializers must implement the '{typeof(ISerializer<>)}' interface.");
        }
    }
}
