/*
 * Serializes reference members whose concrete type is decided at run time. Read takes the object
 * header pointer from the stream and hands it, with the DynamicResolver, to the services' object
 * reader. Write passes the value with the same resolver to the services' object writer.
 */
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.References;

internal sealed class DynamicSerializer : ISerializer
{
    private readonly DynamicResolver _resolver;

    public DynamicSerializer(DynamicResolver resolver) => _resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));

    public WireType WireType => WireType.Reference;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        var referenceHeader = reader.ReadReferencePointer();
        return services.ObjectReader.ReadObject(referenceHeader, _resolver);
    }

    public void Write(object? value, IWriter writer, IWriterServices services)
    {
        ArgumentNullException.ThrowIfNull(services);
        services.ObjectWriter.WriteObject(value, _resolver);
    }
}
