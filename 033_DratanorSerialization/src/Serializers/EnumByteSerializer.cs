/*
 * Serializes values of one enum type as a single Fixed8 byte and rebuilds a boxed value of that
 * enum on read.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

internal sealed class EnumByteSerializer : ISerializer
{
    private readonly Type _enumType;

    public EnumByteSerializer(Type enumType)
    {
        ArgumentNullException.ThrowIfNull(enumType);
        
        if (!enumType.IsEnum)
        {
            throw new ArgumentException("Type must be an enum", nameof(enumType));
        }

        _enumType = enumType;
    }

    public WireType WireType => WireType.Fixed8;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        byte value = reader.ReadByte();
        // Enum.ToObject turns the raw byte into the enum, so byte 2 becomes the value whose
        // underlying number is 2.
        return new SimpleMetaObject(Enum.ToObject(_enumType, value));
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        // Unboxing to byte only succeeds when the enum's underlying type is byte.
        writer.WriteByte((byte)value);
    }
}
