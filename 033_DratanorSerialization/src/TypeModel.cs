using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.Resolvers;
using Dratanor.Serialization.Serializers;

namespace Dratanor.Serialization;

/// <summary>
/// Holds all types/serializers that are known at serialization time, and the metadata required to instantiate a
/// serializer based on a type.
/// </summary>
public sealed class TypeModel : ISerializerRegistration
{
    /// <summary>
    /// Version stamp for the core serialization format; Version rejects code 0, so the lowest
    /// usable value is 1.
    /// </summary>
    internal static readonly Version CORE_SERIALIZATION_VERSION = new(1);

    private readonly ConventionResolverContainer _conventionResolverContainer;
    private readonly DynamicTypeForwarder _dynamicTypeForwarder;
    private readonly FreezeLock _freezeLock;
    private readonly ResolverContainer _resolverContainer;
    private readonly SerializerContainer _serializerContainer;
    private readonly TypeInfoContainer _typeInfoContainer;
    private readonly UnboundGenericResolver _unboundGenericResolver;
    private const BindingFlags c_ctorBindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    public TypeModel(ITypeAnalyzer? typeAnalyzer)
    {
        // The freeze lock is created first because every container below takes it, so one Freeze
        // call stops further registration across all of them.
        _freezeLock = new FreezeLock();
        _typeInfoContainer = new TypeInfoContainer(typeAnalyzer);
        _serializerContainer = new SerializerContainer(_freezeLock);
        _conventionResolverContainer = new ConventionResolverContainer(_freezeLock);
        _unboundGenericResolver = new UnboundGenericResolver(_serializerContainer, _freezeLock);
        _dynamicTypeForwarder = new DynamicTypeForwarder(_freezeLock, typeAnalyzer);
        // The resolver container is built last since it depends on the type info, serializer and
        // convention containers created above.
        _resolverContainer = new ResolverContainer(_typeInfoContainer, _serializerContainer,
            _conventionResolverContainer, _freezeLock);

        // Native serializers must be registered before the convention resolvers, because the
        // unbound generic resolver registered there is handed the serializer container these fill.
        RegisterNativeSerializers();
        RegisterConventionBasedResolvers();
    }

    /// <summary>
    /// Defaults to an assembly-qualified type analyzer; pass null to the other constructor to
    /// supply none.
    /// </summary>
    public TypeModel() : this(new AssemblyQualifiedTypeAnalyzer())
    {
    }

    internal DynamicTypeForwarder DynamicTypeForwarder => _dynamicTypeForwarder;

    internal ResolverContainer ResolverContainer => _resolverContainer;

    public void RegisterUnboundGeneric(
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.NonPublicConstructors |
                                    DynamicallyAccessedMemberTypes.Interfaces |
                                    DynamicallyAccessedMemberTypes.PublicConstructors)]
        Type unboundSerializerType,
        params object[] ctorArgs)
    {
        // The factory is built before the constructor is verified, but it is only invoked later,
        // when a bound generic type is actually resolved.
        Func<Type, ISerializer> serializerFactory = CreateBoundGenericSerializerFactory(ctorArgs);

        // Fails early with a SerializationException if no constructor matches the argument types,
        // instead of failing at first resolution.
        VerifyConstructor(unboundSerializerType, ctorArgs);

        _unboundGenericResolver.Register(unboundSerializerType, serializerFactory);
    }

    /// <summary>
    /// Returns a serializer factory that uses a particular constructor. 
    /// </summary>
    private Func<Type, ISerializer> CreateBoundGenericSerializerFactory([SuppressMessage("AOT", "IL3050:Calling members annotated with 'RequiresDynamicCodeAttribute' may break functionality when AOT compiling.", Justification = "<Pending>")] params object[] ctorArgs) =>
        boundGenericSerializer =>
        {
            // Non-public constructors are allowed, so internal serializers such as ListSerializer
            // can be instantiated.
            ISerializer serializer = (ISerializer)Activator.CreateInstance(boundGenericSerializer,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ctorArgs, null)!;

            // Only configurable serializers are configured here; plain serializers are returned as
            // constructed.
            if (typeof(IConfigurableSerializer).IsAssignableFrom(boundGenericSerializer))
            {
                EnsureSerializerIsConfigured(serializer);
            }

            return serializer;
        };

    /// <summary>
    /// Returns a function which instantiates a serializer, configuring it if it implements the
    /// IConfigurableSerializer interface.
    /// </summary>
    private Func<TSerializer> CreateInstanceFactory<TSerializer>()
        where TSerializer : class, ISerializer, new() =>
        typeof(IConfigurableSerializer).IsAssignableFrom(typeof(TSerializer))
            ? InstanceFactoryFromConfigurableSerializer<TSerializer>
            : () => new TSerializer();

    /// <summary>
    /// Explicitly prepare a serializer for use, applying Configure() if it implements the 
    /// IConfigurableSerializer interface.
    /// </summary>
    /// <param name="serializerInstance"></param>
    private void EnsureSerializerIsConfigured(object serializerInstance)
    {
        // Configure runs at most once per instance; already configured serializers are left
        // untouched.
        if (serializerInstance is IConfigurableSerializer configurable && !configurable.IsConfigured)
        {
            configurable.Configure(_resolverContainer);
        }
    }

    /// <summary>
    /// Instantiates a serializer and configures it.
    /// </summary>
    private TSerializer InstanceFactoryFromConfigurableSerializer<TSerializer>()
        where TSerializer : class, ISerializer, new()
    {
        TSerializer instance = new();
        
        EnsureSerializerIsConfigured(instance);

        return instance;
    }

    /// <summary>
    /// Order matters: convention resolvers are consulted in registration order, so earlier ones
    /// take precedence.
    /// </summary>
    private void RegisterConventionBasedResolvers()
    {
        // It is important that the UnboundGenericResolver is first in the stack, since it could potentially
        // override the default semantics unleashed by the array convention, for example.
        RegisterConvention(() => _unboundGenericResolver);
        // Enums are handled by convention rather than a registration per enum type.
        RegisterConvention<EnumResolver>();
        // Arrays come last so that a registered unbound generic can take precedence over the array
        // convention.
        RegisterConvention(() => new ArrayResolver(_resolverContainer));
    }

    private void RegisterConvention<TResolver>()
        where TResolver : IConventionResolver, new()
    {
        Func<TResolver> factory = () => new TResolver();
        RegisterConvention(factory);
    }

    private void RegisterConvention<TResolver>(Func<TResolver> factory)
        where TResolver : IConventionResolver
    {
        TResolver resolver = factory();
        _conventionResolverContainer.Register(resolver);
    }

    /// <summary>
    /// Registers serializers for serializing primitive types and basic constructs. These should map to the 
    /// native capabilities of the selected serializing implementation (i.e, they should understand the semantics more
    /// or less natively). Maps onto a convention resolver for finding suitable serializers.
    /// </summary>
    private void RegisterNativeSerializers()
    {
        // The unsigned-free plain integer types default to varint encoding; the fixed and zig-zag
        // variants below are registered as non-default.
        Register<Int32AsVarintSerializer, int>();
        Register<Int64AsVarintSerializer, long>();
        Register<UInt32AsVarintSerializer, uint>();
        Register<UInt64AsVarintSerializer, ulong>();
        Register<ByteSerializer, byte>();
        Register<CharSerializer, char>();
        Register<BooleanSerializer, bool>();
        Register<SingleSerializer, float>();
        Register<DoubleSerializer, double>();
        Register<DateTimeSerializer, DateTime>();
        Register<GuidSerializer, Guid>();
        Register<StringSerializer, string>();
        Register<TimeSpanSerializer, TimeSpan>();
        Register<VersionSerializer, System.Version>();

        RegisterUnboundGeneric(typeof(ListSerializer<>));
        RegisterUnboundGeneric(typeof(KeyValuePairSerializer<,>));
        RegisterUnboundGeneric(typeof(CollectionSerializer<>));
        RegisterUnboundGeneric(typeof(ObservableCollectionSerializer<>));
        RegisterUnboundGeneric(typeof(DictionarySerializer<,>));
        RegisterUnboundGeneric(typeof(ImmutableArraySerializer<>));
        RegisterUnboundGeneric(typeof(ImmutableListSerializer<>));
        RegisterUnboundGeneric(typeof(FunctionalListSerializer<>));
        RegisterUnboundGeneric(typeof(ImmutableDictionarySerializer<,>));
        RegisterUnboundGeneric(typeof(ImmutableHashSetSerializer<>));
        RegisterUnboundGeneric(typeof(HashSetSerializer<>));
        RegisterUnboundGeneric(typeof(NullableSerializer<>));

        // Non-default serializers are available for explicit selection but are never picked
        // automatically for their type.
        RegisterNonDefault<Int32AsFixed32Serializer>();
        RegisterNonDefault<Int32AsVarintZigZagSerializer>();
        RegisterNonDefault<Int64AsFixed64Serializer>();
        RegisterNonDefault<Int64AsVarintZigZagSerializer>();
        RegisterNonDefault<UInt32AsFixed32Serializer>();
        RegisterNonDefault<UInt64AsFixed64Serializer>();
    }

    private void RegisterNonDefault<TSerializer>()
        where TSerializer : class, ISerializer, new()
    {
        Func<TSerializer> instanceFactory = CreateInstanceFactory<TSerializer>();
        RegisterNonDefault(instanceFactory);
    }

    private void RegisterNonDefault<TSerializer>(Func<TSerializer> instanceFactory)
        where TSerializer : class, ISerializer
    {
        ArgumentNullException.ThrowIfNull(instanceFactory);

        _serializerContainer.RegisterNonDefault(instanceFactory);
    }

    private static Type[] ToTypeArray(object[] input)
    {
        // Returns the shared empty array, which makes GetConstructor look for a parameterless
        // constructor.
        if (input.Length == 0)
        {
            return Type.EmptyTypes;
        }

        // Create an array of Type objects, one for each argument
        Type[] result = new Type[input.Length];
        for (int i = 0; i < input.Length; i++)
        {
            object? obj = input[i];
            // A null argument carries no runtime type, so it is matched as object; a constructor
            // taking a narrower reference type will then not be found.
            result[i] = obj?.GetType() ?? typeof(object); // Use the type of the object or object if it's null
        }

        return result;
    }

    private void VerifyConstructor([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors |
                                                               DynamicallyAccessedMemberTypes.NonPublicConstructors)]
        Type type, object[] ctorArgs)
    {
        ArgumentNullException.ThrowIfNull(type);

        // Ensure that the specified serializerFactory exists on the specified type
        Type[] argTypes = ToTypeArray(ctorArgs);
        // The lookup matches on the runtime types of the arguments, so an argument whose type
        // differs from the declared parameter may not match.
        if (type.GetConstructor(c_ctorBindingFlags, binder: null, types: argTypes, modifiers: null) == null)
        {
            throw new SerializationException(
                $"Could not find a constructor for '{type}' that matches the types of the provided arguments in '{nameof(ctorArgs)}'.");
        }
    }

    internal ImmutableDictionary<Type, Registration> ExportRegistrations()
    {
        return _serializerContainer.ExportRegistrations();
    }

    public void Freeze()
    {
        // After this, registrations through the freeze lock are expected to be rejected.
        _freezeLock.Freeze();
    }

    public void RegisterBinding<TConcrete, TSerializer>()
        where TSerializer : ISerializer<TConcrete>
    {
        _resolverContainer.RegisterBinding<TConcrete, TSerializer>();
    }

    public void RegisterDynamicBinding<TConcrete, TTypeAnalyzer>()
        where TTypeAnalyzer : ITypeAnalyzer, new()
    {
        _resolverContainer.RegisterDynamicBinding<TConcrete, TTypeAnalyzer>();
    }

    public void RegisterDynamicBinding<TConcrete>()
    {
        _resolverContainer.RegisterDynamicBinding<TConcrete>();
    }

    public void RegisterDynamicTypeForwarding(string sourceIdentifier, string targetIdentifier)
    {
        _dynamicTypeForwarder.RegisterDynamicTypeForwarding(sourceIdentifier, targetIdentifier);
    }

    public void RegisterDynamicTypeForwarding<TTarget>(string sourceIdentifier)
    {
        _dynamicTypeForwarder.RegisterDynamicTypeForwarding<TTarget>(sourceIdentifier);
    }

    public void Register<T>(ISerializer<T> instance)
    {
        ArgumentNullException.ThrowIfNull(instance);

        // Configuration is deferred to first load rather than done at registration, so it sees
        // every registration made in between.
        Action onLoadedCallback = () =>
        {
            // Configure upon initial resolution, to avoid race conditions where construction is stale.
            EnsureSerializerIsConfigured(instance);
        };

        _serializerContainer.Register(instance, onLoadedCallback);
    }

    /// <summary>
    /// Registers the specified serializer for the type T. New instances of the serializer are created through its
    /// default constructor.
    /// </summary>
    /// <typeparam name="TSerializer"></typeparam>
    /// <typeparam name="T"></typeparam>
    public void Register<TSerializer>()
        where TSerializer : class, ISerializer, new()
    {
        Register(CreateInstanceFactory<TSerializer>());
    }

    public void Register<TSerializer>(Func<TSerializer> instanceFactory)
        where TSerializer : class, ISerializer
    {
        ArgumentNullException.ThrowIfNull(instanceFactory);

        _serializerContainer.Register(instanceFactory);
    }

    public void Register<TSerializer, T>()
        where TSerializer : class, ISerializer<T>, new()
    {
        Func<TSerializer> instanceFactory = CreateInstanceFactory<TSerializer>();
        Register<TSerializer, T>(instanceFactory);
    }
    
    /// <summary>
    /// Registers the specified serializer for the type T. You also need to specify a factory for creating all
    /// new instances of the serializer. Primarily use this API for serializers with dependencies via non-default 
    /// constructors. If you don't care about state and thread-safety, use the better-corresponding version which 
    /// doesn't take a factory.
    /// </summary>
    /// <param name="instanceFactory"></param>
    /// <typeparam name="TSerializer"></typeparam>
    /// <typeparam name="T"></typeparam>
    public void Register<TSerializer, T>(Func<TSerializer> instanceFactory)
        where TSerializer : class, ISerializer<T>
    {
        ArgumentNullException.ThrowIfNull(instanceFactory);

        // The factory is called for each new instance, so serializers with state need not be
        // shared across threads.
        _serializerContainer.Register(instanceFactory);
    }
}
