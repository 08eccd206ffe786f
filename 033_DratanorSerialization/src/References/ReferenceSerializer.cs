/*
 * Makes a wrapped serializer's values travel by reference. Write hands the value and the wrapped
 * serializer to the object writer, and Read reads a reference pointer header and has the object
 * reader resolve it with the wrapped serializer.
 */
using System;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.References;

internal sealed class ReferenceSerializer : ISerializer
{
    private readonly ISerializer _tail;

    public ReferenceSerializer(ISerializer tail)
    {
        _tail = tail ?? throw new ArgumentNullException(nameof(tail));
    }

    public WireType WireType => WireType.Reference;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        ObjectHeader header = reader.ReadReferencePointer();
        return services.ObjectReader.ReadObject(header, _tail);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        ArgumentNullException.ThrowIfNull(services);

        services.ObjectWriter.WriteObject(value, _tail);
    }
}
