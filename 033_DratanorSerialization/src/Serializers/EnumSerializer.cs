/*
 * Serializes values of one enum type as an Int32 varint and rebuilds a boxed value of that enum on
 * read.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

internal sealed class EnumSerializer : ISerializer
{
    private readonly Type _enumType;

    public EnumSerializer(Type enumType)
    {
        ArgumentNullException.ThrowIfNull(enumType);
        
        if (!enumType.IsEnum)
        {
            throw new ArgumentException("Type must be an enum", nameof(enumType));
        }

        _enumType = enumType;
    }

    public WireType WireType => WireType.Varint;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        // Enum.ToObject does not check for a named member, so numbers with no matching member are
        // still accepted.
        int value = reader.ReadInt32(Int32EncodingHint.Varint);
        return new SimpleMetaObject(Enum.ToObject(_enumType, value));
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        // The cast unboxes directly, so it only succeeds for enums whose underlying type is int.
        writer.WriteInt32((int)value, Int32EncodingHint.Varint);
    }
}
