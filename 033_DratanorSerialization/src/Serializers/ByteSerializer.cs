/*
 * Serializes a byte as one Fixed8 value and returns it on read wrapped in a SimpleMetaObject.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class ByteSerializer : ISerializer<byte>
{
    public WireType WireType => WireType.Fixed8;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        byte result = reader.ReadByte();
        return new SimpleMetaObject(result);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        // The unboxing cast throws InvalidCastException for anything but a boxed byte.
        writer.WriteByte((byte)value);
    }
}
