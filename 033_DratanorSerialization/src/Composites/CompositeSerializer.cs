using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Dratanor.Serialization.Exceptions;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Composites;

/// <summary>
/// Base class for serializers serializing types composed of multiple members (fields or properties).
/// </summary>
/// <typeparam name="TSerialize">
/// The type that this serializer can serialize and deserialize.
/// </typeparam>
public abstract class CompositeSerializer<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TSerialize> : ISerializer<TSerialize>, ICompositeSerializer, IConfigurableSerializer
{
    /// <summary>
    /// Encoding the meta message associated with this serializer.
    /// </summary>
    private readonly MessageFormat<TSerialize> _messageFormat = new();

    /// <summary>
    /// Reference to the composite serializer for the base class of the serializer.
    /// </summary>
    private ICompositeSerializer _baseClassSerializer;

    /// <summary>
    /// A callback function executed after the object has been deserialized.
    /// </summary>
    private Func<TSerialize, TSerialize> _callbackAfterDeserialization;

    /// <summary>
    /// A flag indicating whether this serializer has been configured.
    /// </summary>
    private bool _isConfigured;

    /// <summary>
    /// A flag indicating whether this serializer is registered as a collection serializer.
    /// </summary>
    private bool _isRegisteredAsCollection;

    /// <summary>
    /// Shared resolvers for the serializers.
    /// </summary>
    private ResolverContainer _resolverContainer;

    /// <summary>
    /// A flag set to skip construction of the actual object upon deserialization.
    /// </summary>
    private bool _skipConstructor;

    /// <summary>
    /// A wire type indicating this type is encoded using a length prefix.
    /// </summary>
    public WireType WireType => WireType.LengthDelimited;

    /// <summary>
    /// Returns a flag indicating whether this serializer has been configured.
    /// This method is called by the <see cref="ResolverContainer"/> in order to configure the serializer even if the user forgot to do so.
    /// Thus, we need a special method like this as we do not want the user to call <see cref="IConfigurableSerializer.Configure"/>.
    /// </summary>
    bool IConfigurableSerializer.IsConfigured => _isConfigured;

    /// <summary>
    /// Gets a reference to the encoding used for the meta message associated with this serializer.
    /// </summary>
    IMessageFormat ICompositeSerializer.MessageFormat => _messageFormat;

    /// <summary>
    /// Gets access to the serializer for the base class of this serializer.
    /// </summary>
    internal ICompositeSerializer BaseClassSerializer => _baseClassSerializer;

    /// <summary>
    /// Gets a flag indicating whether this serializer is registered as a collection serializer.
    /// </summary>
    public bool IsRegisteredAsCollection => _isRegisteredAsCollection;

    /// <summary>
    /// Gets a flag indicating whether the constructor of <see cref="TSerialize"/> should not be called when an instance is constructed.
    /// </summary>
    public bool SkipConstructor
    {
        // The property reads whatever LoadConfigurationFrom copied from the base serializer during
        // configuration, so a derived serializer inherits the base class choice unless it sets the
        // same value itself.
        get => _skipConstructor;
        protected set
        {
            // Setting is only allowed inside Configure, before the serializer locks; after that
            // the flag would disagree with instances already built.
            ThrowIfConfigured();

            // The whole hierarchy is built as one object by the most derived serializer, so every
            // level of the chain must agree on whether the constructor runs.
            if (_baseClassSerializer is not null && _baseClassSerializer.SkipConstructor != value)
                throw new SerializationException($"Cannot set a different value of the '{nameof(SkipConstructor)}' property in a derived serializer than the value in the base class. Change the property in the '{_baseClassSerializer.GetType()}' instead.");

            _skipConstructor = value;
        }
    }

    /// <summary>
    /// Adds exception data to the exception. This is convenient if we use third-party serializers, because then we ensure that all data
    /// from the exception ends up in the top-level exception when the error message is printed.
    /// </summary>
    /// <param name="e">The exception with an accompanying data dictionary.</param>
    /// <param name="initialErrorMessage">An initial error message to be appended with extra exception data.</param>
    /// <returns>A new initial error message embedded extra error data.</returns>
    private static string AppendErrorData(Exception e, string initialErrorMessage)
    {
        // With no extra data, the message is returned unchanged so the common case allocates no
        // builder.
        if (e.Data.Count == 0)
            return initialErrorMessage;

        var newErrorMessage = new StringBuilder(initialErrorMessage);
        newErrorMessage.AppendLine(" Extra error data: ");

        // Each key and value goes on its own line, so data from third-party exceptions survives
        // into the top-level message.
        foreach (var key in e.Data.Keys)
            newErrorMessage.AppendLine($"{key}: {e.Data[key]}");

        return newErrorMessage.ToString();
    }

    /// <summary>
    /// Configures this composite serializer and prepares the serializer for serialization and deserialization.
    /// </summary>
    /// <param name="resolverContainer">The resolver container that is used to configure this serializer.</param>
    void IConfigurableSerializer.Configure(ResolverContainer resolverContainer)
    {
        // Configuration happens once; a second call would register members twice and reset the
        // base class link.
        if (_isConfigured)
            return;

        // The container is stored before Configure runs because RegisterMember and
        // RegisterMigration resolve member serializers through it.
        _resolverContainer = resolverContainer;
        _messageFormat.SetResolverContainer(resolverContainer);

        // The base serializer is resolved and its settings copied before the derived Configure
        // runs, so a derived SkipConstructor setter can compare against the base value.
        var baseSerializer = ResolveBaseSerializer(resolverContainer);
        LoadConfigurationFrom(baseSerializer);

        Configure();
        // The flag is set last; if Configure throws, the serializer stays unconfigured and Read
        // and Write keep refusing it.
        _isConfigured = true;
    }

    /// <summary>
    /// Constructs an instance of the type specified by the meta message by first finding a default constructor and then executing that.
    /// </summary>
    /// <returns>An instance of <see cref="TSerialize"/>.</returns>
    private TSerialize GetObjectThroughDefaultConstructor()
    {
        var type = typeof(TSerialize);

        // Value types always have a parameterless default, so no constructor lookup is needed and
        // members are filled into a zeroed struct.
        if (type.IsValueType)
            return default;

        // Non-public constructors are included, so a type may keep its parameterless constructor
        // private and still be deserialized.
        var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, [], null);

        if (ctor == null)
            throw new SerializationException($"Could not find a default constructor for the type '{type}'");

        return (TSerialize)ctor.Invoke(null);
    }

    /// <summary>
    /// Constructs an instance of the type specified by the supplied set of messages.
    /// </summary>
    /// <returns>An instance of <see cref="TSerialize"/>.</returns>
    private TSerialize GetUninitializedObject() => (TSerialize)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(TSerialize));

    /// <summary>
    /// Initializes members automatically.
    /// </summary>
    /// <param name="instance">The instance of <see cref="TSerialize"/> that needs initialization.</param>
    /// <param name="message">The message containing serialized data for the object.</param>
    /// <returns>An instance of <see cref="TSerialize"/>.</returns>
    private TSerialize InitializeAutomaticMembers(TSerialize instance, MetaMessage message) => _messageFormat.InitializeAutomaticMembers(instance, message);

    /// <summary>
    /// Initializes the full type hierarchy.
    /// </summary>
    /// <param name="instance">The instance of <see cref="TSerialize"/> that needs initialization.</param>
    /// <param name="message">The message containing serialized data for the object.</param>
    /// <returns>An instance of <see cref="TSerialize"/>.</returns>
    private TSerialize InitializeFullHierarchy(TSerialize instance, MetaMessage message)
    {
        // The base class members are set first, then this level's members, so derived
        // initialization can rely on base state already being in place.
        if (_baseClassSerializer is not null)
            instance = (TSerialize)_baseClassSerializer.Initialize(instance, message.BaseMessage);

        instance = InitializeAutomaticMembers(instance, message);
        // Manual members run after automatic ones, so an override sees the automatically set
        // values and may replace the instance through the ref parameter.
        InitializeManualMembers(ref instance, message);

        return instance;
    }

    /// <summary>
    /// Initializes an object instance by deserializing the members of the object.
    /// </summary>
    /// <param name="instance">An instance of <see cref="TSerialize"/> to initialize.</param>
    /// <param name="message">The meta message containing the deserialized data for <see cref="TSerialize"/>.</param>
    /// <returns>An initialized object instance.</returns>
    object ICompositeSerializer.Initialize(object instance, MetaMessage message) => Initialize((TSerialize)instance, message);

    /// <summary>
    /// Loads the configuration from the base class serializer, such as whether this serializer should skip construction.
    /// </summary>
    /// <param name="baseSerializer">The base serializer to copy some information from.</param>
    private void LoadConfigurationFrom(ICompositeSerializer baseSerializer)
    {
        // A null base serializer means the chain ends here; the defaults of this serializer are
        // kept.
        if (baseSerializer == null)
            return;

        _baseClassSerializer = baseSerializer;
        _skipConstructor = baseSerializer.SkipConstructor;
        // A derived serializer of a collection type is also treated as a collection without
        // registering again.
        _isRegisteredAsCollection = baseSerializer.IsRegisteredAsCollection;
    }

    /// <summary>
    /// Migrates the base class part of a message.
    /// </summary>
    /// <param name="message">The message that contains message data for the members in the base class.</param>
    private void MigrateBaseMessage(MetaMessage message)
    {
        // A message without a base part, or a serializer without a base, has nothing to migrate at
        // the base level.
        if (_baseClassSerializer != null && message != null)
            _baseClassSerializer.MigrateMessage(message);
    }

    /// <summary>
    /// Migrates a message.
    /// </summary>
    /// <param name="message">The meta message to be migrated.</param>
    void ICompositeSerializer.MigrateMessage(MetaMessage message) => MigrateMessage(message);

    /// <summary>
    /// Reads a meta message using the supplied reader.
    /// </summary>
    /// <param name="reader">Reader to use.</param>
    /// <param name="services">Reader services to use.</param>
    private void ReadMetaMembers(IReader reader, IReaderServices services, MetaMessage message)
    {
        try
        {
            // Members of this level are framed as one length-prefixed block; reading stops at the
            // block end rather than at a member count.
            var blockReadToken = reader.ReadBlockBegin();

            // ReSharper disable once LoopVariableIsNeverChangedInsideLoop
            while (reader.HasMoreBlockData(blockReadToken))
            {
                // DeserializeMember can return null, for example for a field number the format
                // does not want kept, and such a member is skipped rather than stored.
                var metaObject = services.MemberReader.DeserializeMember(reader, _messageFormat, out var fieldNumber);

                // Only register the member in the meta message if a meta object was deserialized.
                if (metaObject != null)
                {
                    var dataMember = new MetaMessageMember(fieldNumber, metaObject);
                    message.SetMember(dataMember);
                }
            }

            reader.ReadBlockEnd(blockReadToken);
        }
        catch (Exception e)
        {
            // The count of fully read members is included to show how far into the block the
            // failure happened.
            throw new SerializationException($"Could not read a meta member in the serializer '{GetType()}'. We have successfully deserialized {message.FullyReadMemberCount} member(s) so far. See the inner exception for details.", e);
        }
    }

    /// <summary>
    /// Reads a meta message using the supplied reader.
    /// </summary>
    /// <param name="reader">Reader to use.</param>
    /// <param name="services">Reader services to use.</param>
    MetaMessage ICompositeSerializer.ReadMetaMessage(IReader reader, IReaderServices services) => ReadMetaMessage(reader, services);

    /// <summary>
    /// Reads a meta message using the supplied reader.
    /// </summary>
    /// <param name="reader">Reader to use.</param>
    /// <param name="services">Reader services to use.</param>
    private MetaMessage ReadMetaMessage(IReader reader, IReaderServices services)
    {
        ThrowIfNotConfigured();

        // The two paths mirror Write: with a base serializer, an outer block wraps the base block
        // and this level's block.
        return _baseClassSerializer is null
            ? ReadMetaMessageWithoutBaseSerializer(reader, services)
            : ReadMetaMessageWithBaseSerializer(reader, services);
    }

    /// <summary>
    /// Reads the data for this <see cref="CompositeSerializer{TSerialize}"/> with a base class serializer.
    /// </summary>
    /// <param name="reader">Reader to use.</param>
    /// <param name="services">Services related to the reader.</param>
    /// <returns>A meta message containing the bytes read.</returns>
    private MetaMessage ReadMetaMessageWithBaseSerializer(IReader reader, IReaderServices services)
    {
        var token = reader.ReadBlockBegin();
        // An empty outer block cannot hold the base class block, so the length prefix must be
        // wrong.
        if (!reader.HasMoreBlockData(token))
            throw new SerializationException($"Could not read the payload for {GetType()}. Length prefix was incorrect.");

        // The base part is read before this level's members, matching the order Write uses.
        var metaBaseMessage = _baseClassSerializer.ReadMetaMessage(reader, services);
        var message = new MetaMessage(_messageFormat, metaBaseMessage, GetType());

        ReadMetaMembers(reader, services, message);
        reader.ReadBlockEnd(token);

        return message;
    }

    /// <summary>
    /// Reads the data for this <see cref="CompositeSerializer{TSerialize}"/> without a base class serializer.
    /// </summary>
    /// <param name="reader">Reader to use.</param>
    /// <param name="services">Services related to the reader.</param>
    /// <returns>A meta message containing the bytes read.</returns>
    private MetaMessage ReadMetaMessageWithoutBaseSerializer(IReader reader, IReaderServices services)
    {
        var message = new MetaMessage(_messageFormat, null, GetType());

        ReadMetaMembers(reader, services, message);

        return message;
    }

    /// <summary>
    /// Resolves the serializer for the base class of <see cref="TSerialize"/>.
    /// </summary>
    /// <param name="resolverContainer">The container to get the serializer from.</param>
    /// <returns>An instance of <see cref="CompositeSerializer{TSerialize}"/> or null if there was no base class.</returns>
    private ICompositeSerializer ResolveBaseSerializer(ResolverContainer resolverContainer)
    {
        var type = typeof(TSerialize);
        return ResolveBaseSerializer(type, resolverContainer);
    }

    /// <summary>
    /// Resolves the serializer for the base class of the type.
    /// </summary>
    /// <param name="type">The type to get a serializer for.</param>
    /// <param name="resolverContainer">The container to get the serializer from.</param>
    /// <returns>An instance of <see cref="CompositeSerializer{TSerialize}"/> or null if there was no base class.</returns>
    private ICompositeSerializer ResolveBaseSerializer(Type type, ResolverContainer resolverContainer)
    {
        var baseType = type.BaseType;

        // Object and ValueType end the chain; they have no serializable members of their own.
        if (baseType == null || baseType == typeof(object) || baseType == typeof(ValueType))
            return null;

        var resolver = resolverContainer.GetResolver(baseType, false);

        ISerializer serializer;

        try
        {
            serializer = resolver.Resolve(baseType, false);
        }
        catch (SerializationResolveException e)
        {
            throw new SerializationException($"Could not resolve a serializer for the type '{type}' because a serializer for the base type '{baseType}' could not be found. Did you forget to register a serializer for the type '{baseType}'?", e);
        }

        // Only composite serializers can take part in the chain, because the derived one calls
        // their message reading, migration and initialization.
        var composite = serializer as ICompositeSerializer;

        // A null serializer is allowed and ends the chain, while a non-composite serializer is an
        // error.
        if (serializer != null && composite == null)
            throw new SerializationException($"The '{serializer.GetType()}' cannot be a base serializer for '{GetType()}' because it is not a '{typeof(ICompositeSerializer)}'");

        return composite;
    }

    /// <summary>
    /// Runs the registered deserialization callback with a supplied instance.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <returns>The possible modified instance as returned by the callback function.</returns>
    object ICompositeSerializer.RunCallbackAfterDeserialization(object instance) => RunCallbackAfterDeserialization((TSerialize)instance);

    /// <summary>
    /// Throws an exception if the serializer has been configured already.
    /// </summary>
    private void ThrowIfConfigured()
    {
        if (_isConfigured)
            throw new SerializationException("The serializer has already been configured and is now locked. Make sure you configure the serializer in the 'Configure' method.");
    }

    /// <summary>
    /// Throws an exception if the serializer has not been configured yet.
    /// </summary>
    private void ThrowIfNotConfigured()
    {
        if (!_isConfigured)
            throw new SerializationException("The serializer has not been configured. Did you forget to call 'Configure'");
    }

    /// <summary>
    /// Serialize member of the composite serializer using the reference in <see cref="MessageFormat{TSerialize}"/> that
    /// defines which members are part of the specification for this serializer.
    /// </summary>
    /// <param name="value">The object to serialize members of.</param>
    /// <param name="writer">The writer to use.</param>
    /// <param name="services">The writer services to use.</param>
    private void WriteMembers(object value, IWriter writer, IWriterServices services)
    {
        var t = (TSerialize)value;
        // The block token lets the writer fill in the length prefix once all members are written.
        var blockWriteToken = writer.WriteBlockBegin(value);

        foreach (var memberData in _messageFormat.GetMembersToSerialize(t))
            services.MemberWriter.SerializeMember(memberData);

        writer.WriteBlockEnd(blockWriteToken);
    }

    /// <summary>
    /// Configures the serializer by registering its members, migrations and other settings.
    /// </summary>
    protected abstract void Configure();

    /// <summary>
    /// Constructs an instance of the type.
    /// </summary>
    /// <returns>An instance of <see cref="TSerialize"/>.</returns>
    protected virtual TSerialize ConstructType(IMessage message)
        => _skipConstructor
            ? GetUninitializedObject()
            : GetObjectThroughDefaultConstructor();

    /// <summary>
    /// Creates an empty instance of <see cref="TSerialize"/> that supports SerializableReferences.
    /// </summary>
    /// <param name="message">The message containing serialized data for the object.</param>
    /// <returns>An instance of <see cref="TSerialize"/>.</returns>
    internal TSerialize CreateInstance(MetaMessage message)
    {
        // Any construction failure, including from an overridden ConstructType, is wrapped with
        // the type name and the exception data.
        try
        {
            return ConstructType(message);
        }
        catch (Exception e)
        {
            var errorMessage = $"Could not construct the type '{typeof(TSerialize)}'";
            errorMessage = AppendErrorData(e, errorMessage);

            throw new SerializationException(errorMessage, e);
        }
    }

    /// <summary>
    /// Initializes an object instance by deserializing the members of the object.
    /// </summary>
    /// <param name="instance">An instance of <see cref="TSerialize" /> to initialize.</param>
    /// <param name="message">The meta message containing the deserialized data for <see cref="TSerialize" />.</param>
    /// <returns>An initialized object instance.</returns>
    internal TSerialize Initialize(TSerialize instance, MetaMessage message)
    {
        instance = InitializeFullHierarchy(instance, message);
        return instance;
    }

    /// <summary>
    /// Initializes members that requires manual initialization.
    /// </summary>
    /// <param name="instance">The instance of <see cref="TSerialize"/> that needs initialization.</param>
    /// <param name="message">The message containing serialized data for the object.</param>
    /// <returns>An instance of <see cref="TSerialize"/>.</returns>
    protected virtual void InitializeManualMembers(ref TSerialize instance, IMessage message)
    {
    }

    /// <summary>
    /// Migrates a message.
    /// </summary>
    /// <param name="message">The meta message to be migrated.</param>
    internal void MigrateMessage(MetaMessage message)
    {
        // The base part is migrated first, so the base level's required members are checked before
        // this level's.
        MigrateBaseMessage(message.BaseMessage);
        Migrate(message);

        // After migration every required member must be present; a missing one fails here rather
        // than during initialization.
        message.ThrowIfNotAllMembersAreSet();
    }

    /// <summary>
    /// Configures the serializer with a set of specifications, including what data that needs migration.
    /// </summary>
    /// <param name="message">The message to be migrated.</param>
    protected virtual void Migrate(IMigrationMessage message)
    {
    }

    /// <summary>
    /// Reads the serialized data into a <see cref="CompositeMetaObject{TSerialize}"/>
    /// for the object that implements <see cref="CompositeSerializer{T}"/>.
    /// </summary>
    /// <param name="reader">The reader to read from.</param>
    /// <param name="services">Services connected to the reader in order to read from.</param>
    /// <returns>An instance of <see cref="CompositeMetaObject{TSerialize}"/>.</returns>
    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        var metaMessage = ReadMetaMessage(reader, services);
        var metaObject = new CompositeMetaObject<TSerialize>(this, metaMessage, services.Budget);
        return metaObject;
    }

    /// <summary>
    /// Registers this serializer as a collection serializer.
    /// </summary>
    protected void RegisterAsCollection()
    {
        // Registering twice would register the collection format twice, so a second call throws.
        if (_isRegisteredAsCollection)
            throw new SerializationException("This serializer is already registered as a collection. Cannot register as a collection multiple times.");

        _messageFormat.RegisterAsCollection();
        _isRegisteredAsCollection = true;
    }

    /// <summary>
    /// Registers a value generatoror that provides an initial value for a member instance.
    /// </summary>
    /// <typeparam name="TMember">The member type.</typeparam>
    /// <param name="valueGenerator">Function object to generate the value.</param>
    protected void RegisterInitializationForType<TMember>(Func<TSerialize, TMember> valueGenerator)
    {
        ArgumentNullException.ThrowIfNull(valueGenerator);
        _messageFormat.RegisterInitializationForType(valueGenerator);
    }

    /// <summary>
    /// Registers a value generatoror that provides an initial value for a member instance.
    /// </summary>
    /// <typeparam name="TMember">The member type.</typeparam>
    /// <param name="memberName">The name of the member.</param>
    /// <param name="valueGenerator">Function object to generate the value.</param>
    protected void RegisterInitialization<TMember>(string memberName, Func<TSerialize, TMember> valueGenerator)
    {
        ArgumentNullException.ThrowIfNull(memberName);
        ArgumentNullException.ThrowIfNull(valueGenerator);
        _messageFormat.RegisterInitialization(memberName, valueGenerator);
    }

    /// <summary>
    /// Registers a number with a member name to process in this message format.
    /// </summary>
    /// <typeparam name="TMember">The type of the member corresponding to the field number.</typeparam>
    /// <param name="fieldNumber">The field number to register.</param>
    /// <param name="memberName">The field name to register.</param>
    protected void RegisterMember<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TMember>(uint fieldNumber, string memberName)
    {
        ArgumentNullException.ThrowIfNull(memberName);
        RegisterMember<TMember>(fieldNumber, memberName, InitMode.Automatic);
    }

    /// <summary>
    /// Registers a number with a member name to process in this message format.
    /// </summary>
    /// <typeparam name="TMember">The type of the member corresponding to the field number.</typeparam>
    /// <param name="fieldNumber">The field number to register.</param>
    /// <param name="memberName">The field name to register.</param>
    /// <param name="initMode">The specification of <see cref="InitializeMode"/>.</param>
    protected void RegisterMember<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TMember>(uint fieldNumber, string memberName, InitMode initMode)
    {
        ArgumentNullException.ThrowIfNull(memberName);

        var type = typeof(TMember);
        // The resolver is fetched at registration, so this method can only run inside Configure,
        // after the container is stored.
        var resolver = _resolverContainer.GetResolver(type);

        _messageFormat.RegisterMember<TMember>(fieldNumber, memberName, resolver, initMode);
    }

    /// <summary>
    /// Registers a number to expect with a migration in a composite serializer.
    /// </summary>
    /// <param name="fieldNumber">Field number.</param>
    /// <summary>
    /// Registers the field or property that the expression reads, as in <c>x => x.Name</c>.
    /// </summary>
    protected void RegisterMember<TMember>(uint fieldNumber, Expression<Func<TSerialize, TMember>> member)
        => RegisterMember<TMember>(fieldNumber, GetMemberName(member));

    /// <summary>
    /// Registers an initial value for the field or property that the expression reads.
    /// </summary>
    protected void RegisterInitialization<TMember>(Expression<Func<TSerialize, TMember>> member, Func<TSerialize, TMember> valueGenerator)
        => RegisterInitialization(GetMemberName(member), valueGenerator);

    private static string GetMemberName<TMember>(Expression<Func<TSerialize, TMember>> member)
        => (member?.Body as MemberExpression)?.Member.Name
           ?? throw new ArgumentException("The expression must read a field or property of the instance.", nameof(member));

    /// <summary>
    /// Registers a field or property whose type is taken from the member itself.
    /// </summary>
    protected void RegisterMember(uint fieldNumber, string memberName)
    {
        ArgumentNullException.ThrowIfNull(memberName);

        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var memberType = typeof(TSerialize).GetField(memberName, flags)?.FieldType
                         ?? typeof(TSerialize).GetProperty(memberName, flags)?.PropertyType
                         ?? throw new ArgumentException($"No member with name '{memberName}' could be found. Did you misspell the member?", nameof(memberName));

        var registerMember = typeof(CompositeSerializer<TSerialize>)
            .GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(m => m.Name == nameof(RegisterMember) && m.IsGenericMethodDefinition && m.GetParameters() is [_, { ParameterType: var nameType }] && nameType == typeof(string));
        registerMember.MakeGenericMethod(memberType).Invoke(this, [fieldNumber, memberName]);
    }

    protected void RegisterMigration<TMember>(uint fieldNumber)
    {
        var type = typeof(TMember);
        var resolver = _resolverContainer.GetResolver(type);

        _messageFormat.RegisterMigration<TMember>(fieldNumber, resolver);
    }

    /// <summary>
    /// Registers a number to expect but that canceled during a migration.
    /// </summary>
    /// <param name="fieldNumber">Field number.</param>
    protected void RegisterObsolete(uint fieldNumber)
    {
        _messageFormat.RegisterObsolete(fieldNumber);
    }

    /// <summary>
    /// Runs the registered deserialization callback with a supplied instance.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <returns>The possible modified instance as returned by the callback function.</returns>
    internal TSerialize RunCallbackAfterDeserialization(TSerialize instance)
    {
        // Base callbacks run first, so a derived callback sees an object whose base part is
        // already finished.
        if (_baseClassSerializer != null)
            instance = (TSerialize)_baseClassSerializer.RunCallbackAfterDeserialization(instance);

        if (_callbackAfterDeserialization != null)
            instance = _callbackAfterDeserialization(instance);

        return instance;
    }

    /// <summary>
    /// Registers a callback to be called after the deserialization for this serializer has completed.
    /// </summary>
    /// <param name="func">The callback to execute after deserialization.</param>
    protected void SetCallbackAfterDeserialization(Func<TSerialize, TSerialize> func)
    {
        // Only one callback is kept; a later call replaces an earlier one, and null removes it.
        _callbackAfterDeserialization = func;
    }

    /// <summary>
    /// Writes a value to the writer and all of its services.
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    /// <param name="writer">The writer to write the value with.</param>
    /// <param name="services">The services connected with the <see cref="IWriter"/> for the serialization scope.</param>
    public void Write(object value, IWriter writer, IWriterServices services)
    {
        ThrowIfNotConfigured();

        // Without a base serializer, this level's block is the whole payload.
        if (_baseClassSerializer == null)
        {
            WriteMembers(value, writer, services);
        }
        else
        {
            // The outer block holds the base block followed by this level's block, which
            // ReadMetaMessageWithBaseSerializer expects.
            var blockWriteToken = writer.WriteBlockBegin(value);
            _baseClassSerializer.Write(value, writer, services);
            WriteMembers(value, writer, services);
            writer.WriteBlockEnd(blockWriteToken);
        }
    }
}
