/*
 * Serializes a uint through the reader's and writer's 32-bit methods with no encoding hint,
 * reports a Varint wire type, and wraps read values in a SimpleMetaObject.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class UInt32AsVarintSerializer : ISerializer<uint>
{
    public WireType WireType => WireType.Varint;
    
    public IMetaObject Read(IReader reader, IReaderServices services) =>
        new SimpleMetaObject(reader.ReadUInt32());
    
    public void Write(object? value, IWriter writer, IWriterServices services) =>
        writer.WriteUInt32((uint)value!);
}
