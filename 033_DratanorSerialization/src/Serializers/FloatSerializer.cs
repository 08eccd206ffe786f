/*
 * Serializes a float with the dedicated float read and write calls, declared Fixed32, and wraps
 * read values in SimpleMetaObject.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class FloatSerializer : ISerializer<float>
{
    public WireType WireType => WireType.Fixed32;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        float result = reader.ReadFloat();
        return new SimpleMetaObject(result);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        // Unboxing needs a boxed float, so a boxed double throws.
        writer.WriteFloat((float)value);
    }
}
