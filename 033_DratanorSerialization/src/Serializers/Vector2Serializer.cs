/*
 * Serializes a Vector2 as two bare floats, X then Y, with no field numbers or lengths.
 */
using System.Numerics;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class Vector2Serializer : ISerializer<Vector2>
{
    public WireType WireType => WireType.Fixed64;
    
    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        // The reads must follow Write's order, X then Y. Two 32-bit floats make up the 64 bits
        // that the Fixed64 wire type announces.
        float x = reader.ReadFloat();
        float y = reader.ReadFloat();
        Vector2 vector = new(x, y);
        return new SimpleMetaObject(vector);
    }
    
    public void Write(object? value, IWriter writer, IWriterServices services)
    {
        Vector2 vector = (Vector2)value!;
        float x = vector.X; float y = vector.Y;
        writer.WriteFloat(x);
        writer.WriteFloat(y);
    }
}
