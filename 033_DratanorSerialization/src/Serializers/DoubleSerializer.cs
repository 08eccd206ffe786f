/*
 * Serializes a double with the dedicated double read and write calls, declared Fixed64, and wraps
 * read values in SimpleMetaObject.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class DoubleSerializer : ISerializer<double>
{
    public WireType WireType => WireType.Fixed64;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        double result = reader.ReadDouble();
        return new SimpleMetaObject(result);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        // Unboxing needs a boxed double, so a boxed float or int throws.
        writer.WriteDouble((double)value);
    }
}
