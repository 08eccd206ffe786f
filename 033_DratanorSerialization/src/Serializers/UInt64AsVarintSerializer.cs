/*
 * Serializes a ulong through the plain 64-bit reader and writer methods, reports the Varint wire
 * type, and wraps read values in a SimpleMetaObject.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class UInt64AsVarintSerializer : ISerializer<ulong>
{
    public WireType WireType => WireType.Varint;
    
    public IMetaObject Read(IReader reader, IReaderServices services) =>
        new SimpleMetaObject(reader.ReadUInt64());
    
    public void Write(object? value, IWriter writer, IWriterServices services) =>
        writer.WriteUInt64((ulong)value!);
}
