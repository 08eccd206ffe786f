/*
 * Serializes a char through the writer's Int32 path with a Fixed32 hint, so each char uses the
 * fixed 32-bit form.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class CharSerializer : ISerializer<char>
{
    public WireType WireType => WireType.Fixed32;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        // The stored Int32 is narrowed back to char, so 'A' round-trips as 65.
        char result = (char)reader.ReadInt32(Int32EncodingHint.Fixed32);
        return new SimpleMetaObject(result);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        writer.WriteInt32((char)value, Int32EncodingHint.Fixed32);
    }
}
