/*
 * Reads and writes a whole object graph against the type model taken from the provider, leaving
 * the wire format to an IIOFactory. Each public call looks up a resolver for its static type
 * argument, resolves the serializer, and runs a fixed sequence: header, root element, the
 * serializer's own content, the out-of-band object section, then the footer and an end-state
 * check. The reader or writer is created in a using block, so it is disposed when the call ends,
 * whether it succeeds or throws.
 */
using System.IO;
using Dratanor.Serialization.References;
using Dratanor.Serialization.Resolvers;

using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization;

public sealed class SerializationService : ISerializationService
{
    /// <summary>
    /// Fetched from the provider once; its resolver container and dynamic type forwarder are used
    /// again on every call.
    /// </summary>
    private readonly TypeModel _model;

    public SerializationService(ITypeModelProvider provider)
    {
        ArgumentNullException.ThrowIfNull(provider);

        _model = provider.Model;

        // Freeze the type model to prevent further mutations.
        _model.Freeze();
    }

    /// <summary>
    /// The DynamicallyAccessedMembers annotation keeps the target type's public constructors and
    /// its public and non-public fields and properties from being trimmed away.
    /// </summary>
    private object Deserialize(
        IIOFactory ioFactory,
        Stream stream,
        [DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicConstructors |
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties
        )]
        Type type,
        IResolver resolver,
        DeserializationBudget budget)
    {
        ArgumentNullException.ThrowIfNull(ioFactory);
        ArgumentNullException.ThrowIfNull(stream);
        ArgumentNullException.ThrowIfNull(resolver);
        ArgumentNullException.ThrowIfNull(type);

        // Obtain the serializer
        var serializer = resolver.Resolve(type, true);

        object instance;

        // budget is passed through unchanged, and it is null when the public overload's default is
        // used; the same instance also goes to ReaderServices.
        using (var reader = ioFactory.CreateReader(stream, budget))
        {
            // Create a new reader services instance
            var services = new ReaderServices(ioFactory, _model.DynamicTypeForwarder, budget);

            // Extract and setup the header
            reader.ReadHeader();
            // The token must be handed back to ReadRootEnd so that the root begin and end pair up.
            var rootToken = reader.ReadRootBegin();

            // Deserialize the object contained in the underlying reader
            var metaObj = serializer.Read(reader, services);

            // End the root element
            reader.ReadRootEnd(rootToken);

            // Now read all out of band instances
            services.ObjectReader.ReadAll(reader);

            // The value is taken only after ReadAll, so out-of-band instances have already been
            // read when GetValue runs, not merely the root element.
            instance = metaObj.GetValue();

            // Read footer, if any
            reader.ReadFooter();

            // Do some sanity checks
            reader.ThrowIfInvalidEndState();
        }

        return instance;
    }

    /// <summary>
    /// Casts the untyped result; a non-null result of any other type throws InvalidCastException.
    /// </summary>
    private TValue Deserialize<[DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicConstructors |
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties)]
    TValue>(IIOFactory ioFactory, Stream stream, IResolver resolver, DeserializationBudget budget)
        => (TValue)Deserialize(ioFactory, stream, typeof(TValue), resolver, budget);

    private void Serialize(
        IIOFactory ioFactory,
        Stream stream,
        [DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicConstructors |
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties
        )]
        Type type,
        object value,
        IResolver resolver)
    {
        ArgumentNullException.ThrowIfNull(ioFactory);
        ArgumentNullException.ThrowIfNull(stream);
        ArgumentNullException.ThrowIfNull(type);
        // value is required, so a null instance passed to the public Serialize throws
        // ArgumentNullException here.
        ArgumentNullException.ThrowIfNull(value);
        ArgumentNullException.ThrowIfNull(resolver);

        // Obtain serializer
        var serializer = resolver.Resolve(type, true);

        using (var writer = ioFactory.CreateWriter(stream))
        {
            var services = new WriterServices(writer);

            // Write header and root element
            writer.WriteHeader(TypeModel.CORE_SERIALIZATION_VERSION);
            // Mirrors the read order: the root element is written and closed before
            // ObjectWriter.WriteAll emits the out-of-band objects, and only then comes the footer.
            var rootToken = writer.WriteRootBegin();

            serializer.Write(value, writer, services);

            // End root element
            writer.WriteRootEnd(rootToken);

            // Flush the object serialization to the writer.
            services.ObjectWriter.WriteAll();

            // Write footer, if any
            writer.WriteFooter();

            // Do some sanity checks
            writer.ThrowIfInvalidEndState();
        }
    }

    public TInstance Deserialize<[DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicConstructors |
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties)]
    TInstance>(IIOFactory ioFactory, Stream stream, DeserializationBudget budget = null)
    {
        ArgumentNullException.ThrowIfNull(ioFactory);

        var type = typeof(TInstance);
        // The resolver is chosen from the static type argument, not from the runtime type of the
        // data being read.
        var resolver = _model.ResolverContainer.GetResolver(type);

        return Deserialize<TInstance>(ioFactory, stream, resolver, budget);
    }

    public void Serialize<[DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicConstructors |
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties)]
    TInstance>(IIOFactory ioFactory, Stream stream, TInstance instance)
    {
        var type = typeof(TInstance);
        // Resolved by typeof(TInstance), so a derived instance passed as its base type uses the
        // base type's resolver; ioFactory is null-checked only in the private overload.
        var resolver = _model.ResolverContainer.GetResolver(type);

        Serialize(ioFactory, stream, type, instance, resolver);
    }
}
