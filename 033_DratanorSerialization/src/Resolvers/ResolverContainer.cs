/*
 * Holds the per-type binding registrations and answers which resolver handles a type: the
 * registered binding if one exists, else the Binder's default binding. Registrations are accepted
 * only while the FreezeLock is not frozen, and each type can be registered once. Root lookups
 * honour dynamic bindings and reject interfaces or abstract types under a type binding, while
 * nested lookups fall back from a dynamic binding to the default.
 */
using System.Runtime.CompilerServices;
using Dratanor.Serialization.Bindings;

namespace Dratanor.Serialization.Resolvers;

/// <summary>
/// This class holds all the serializer resolvers which are available in the runtime.
/// </summary>
public sealed class ResolverContainer
{
    private readonly Binder _binder;
    private readonly IBinding _defaultBinding;
    private readonly Dictionary<Type, IBinding> _registrations = [];
    private readonly FreezeLock _freezeLock;

    internal ResolverContainer(ITypeInfoContainer typeInfoContainer, SerializerContainer serializerContainer, ConventionResolverContainer conventionResolverContainer, FreezeLock freezeLock)
    {
        _freezeLock = freezeLock ?? throw new ArgumentNullException(nameof(freezeLock));

        // The Binder is handed this container during construction, and the binding its Type()
        // returns serves every type that has no registration.
        _binder = new Binder(typeInfoContainer, this, serializerContainer, conventionResolverContainer);

        _defaultBinding = _binder.Type();
    }

    private void RegisterBinding(Type concreteType, IBinding binding)
    {
        // A second registration for the same type throws and names the binding already in place,
        // instead of overwriting it.
        VerifyNonExistingRegistration(concreteType);
        _registrations.Add(concreteType, binding);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void VerifyNonExistingRegistration(Type concreteType)
    {
        if (_registrations.TryGetValue(concreteType, out IBinding? binding))
        {
            throw new SerializationException($"Cannot register a new binding for the type '{concreteType}' because a binding is already registered ('{binding}').");
        }
    }

    /// <summary>
    /// Gets a resolver by type. The resolver can create a serializer for the type, if one exists.
    /// </summary>
    /// <param name="concreteType">The type to get the resolver for</param>
    /// <returns>The resolver for the type</returns>
    public IResolver GetResolver(Type concreteType) => GetResolver(concreteType, true);
    /// <summary>
    /// The one-argument overload passes true and is what ArrayResolver and TupleSerializer use for
    /// item and field types; DynamicResolver passes false for the concrete type it decoded.
    /// </summary>
    public IResolver GetResolver(Type concreteType, bool isRootType)
    {
        if (!_registrations.TryGetValue(concreteType, out IBinding? binding))
        {
            binding = _defaultBinding;
        }

        // Example: resolving an unregistered interface IFoo as a root type takes the default
        // binding, and if that is a TypeBinding the call throws, hinting at a missing dynamic
        // binding.
        if (isRootType && binding is TypeBinding)
        {
            if (concreteType.IsInterface)
            {
                throw new SerializationException($"Cannot resolve a serializer for the type {concreteType} because it is an interface. Did you forget to register the type with a dynamic binding?");
            }
            else if (concreteType.IsAbstract)
            {
                throw new SerializationException($"Cannot resolve a serializer for the type {concreteType} because it is abstract. Did you forget to register the type with a dynamic binding?");
            }
        }

        // On non-root lookups a registered dynamic binding is set aside for the default binding,
        // which DynamicResolver relies on when it resolves a decoded type.
        if (!isRootType && binding is DynamicBinding)
        {
            binding = _defaultBinding;
        }

        IResolver resolver = binding.GetResolver();
        return resolver;
    }
    /// <summary>
    /// Builds a new specific binding on every call and does not register it, so the registrations
    /// are unchanged and the freeze lock is not checked.
    /// </summary>
    public IResolver GetSpecificResolver<TSerializer>() where TSerializer : ISerializer
    {
        IBinding binding = _binder.Specific<TSerializer>();
        return binding.GetResolver();
    }

    /// <summary>
    /// Registers a type to be serialized using a specific serializer.
    /// </summary>
    /// <typeparam name="TConcrete">The type to register the binding for.</typeparam>
    /// <typeparam name="TSerializer">The specific serializer to use for the type.</typeparam>
    public void RegisterBinding<TConcrete, TSerializer>() where TSerializer : ISerializer<TConcrete>
    {
        // After the lock is frozen this throws before any binding is created.
        _freezeLock.ThrowIfFrozen();

        Type type = typeof(TConcrete);
        IBinding binding = _binder.Specific<TSerializer>();
        RegisterBinding(type, binding);
    }
    public void RegisterDynamicBinding<TConcrete, TTypeAnalyzer>() where TTypeAnalyzer : ITypeAnalyzer, new()
    {
        _freezeLock.ThrowIfFrozen();        

        Type type = typeof(TConcrete);
        IBinding binding = _binder.Dynamic<TTypeAnalyzer>();
        RegisterBinding(type, binding);
    }
    public void RegisterDynamicBinding<TConcrete>()
    {
        _freezeLock.ThrowIfFrozen();

        Type type = typeof(TConcrete);
        IBinding binding = _binder.Dynamic();
        RegisterBinding(type, binding);
    }
}
