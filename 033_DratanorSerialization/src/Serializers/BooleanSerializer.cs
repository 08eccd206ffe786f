/*
 * Serializes a bool as a single Fixed8 value and returns it on read wrapped in a SimpleMetaObject.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class BooleanSerializer : ISerializer<bool>
{
    public WireType WireType => WireType.Fixed8;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        bool result = reader.ReadBoolean();
        return new SimpleMetaObject(result);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        // The unboxing cast throws for anything but a boxed bool.
        writer.WriteBoolean((bool)value);
    }
}
