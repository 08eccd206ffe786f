/*
 * Serializes a uint as a fixed-width 32-bit value, passing the Fixed32 hint to both reader and
 * writer so the two sides agree on the encoding.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class UInt32AsFixed32Serializer : ISerializer<uint>
{
    public WireType WireType => WireType.Fixed32;
    
    public IMetaObject Read(IReader reader, IReaderServices services) =>
        new SimpleMetaObject(reader.ReadUInt32(UInt32EncodingHint.Fixed32));
    
    public void Write(object? value, IWriter writer, IWriterServices services) =>
        writer.WriteUInt32((uint)value!, UInt32EncodingHint.Fixed32);
}
