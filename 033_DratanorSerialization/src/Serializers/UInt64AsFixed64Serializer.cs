/*
 * Reads and writes ulong values as fixed 64-bit fields, wrapping each value read in a
 * SimpleMetaObject.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class UInt64AsFixed64Serializer : ISerializer<ulong>
{
    public WireType WireType => WireType.Fixed64;
    
    public IMetaObject Read(IReader reader, IReaderServices services) =>
        new SimpleMetaObject(reader.ReadUInt64(UInt64EncodingHint.Fixed64));
    
    /// <summary>
    /// The value must be a boxed ulong, because unboxing null or any other type throws.
    /// </summary>
    public void Write(object? value, IWriter writer, IWriterServices services) =>
        writer.WriteUInt64((ulong)value!, UInt64EncodingHint.Fixed64);
}
