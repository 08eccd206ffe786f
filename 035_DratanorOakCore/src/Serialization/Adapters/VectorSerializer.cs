/*
 * Encodes a Vector as an array of doubles holding its X and Y. Write always declares and writes
 * two items. Read still checks for block data first, so a zero-item array decodes to
 * default(Vector) instead of failing.
 */
using Dratanor.Library.Geometry;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Adapters;

public sealed class VectorSerializer : ISerializer<Vector>
{
    public WireType WireType => WireType.ArrayDouble;

    static double ReadArrayItem(IReader reader)
    {
        var token = reader.ReadArrayItemBegin();

        double number = reader.ReadDouble();

        reader.ReadArrayItemEnd(token);

        return number;
    }

    static void WriteArrayItem(IWriter writer, double value)
    {
        var token = writer.WriteArrayItemBegin(value);

        writer.WriteDouble(value);

        writer.WriteArrayItemEnd(token);
    }

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        var vector = default(Vector);

        var (token, _) = reader.ReadArrayBegin();

        // When the array has items, the first two are taken in X, Y order to match Write; for
        // example, [3, -4] becomes Vector(3, -4).
        if (reader.HasMoreBlockData(token))
        {
            double points1 = ReadArrayItem(reader);
            double points2 = ReadArrayItem(reader);

            vector = new Vector(points1, points2);
        }

        reader.ReadArrayEnd(token);

        return new SimpleMetaObject(vector);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        Vector vector = (Vector)value;

        var header = new ArrayHeader([2]);

        var token = writer.WriteArrayBegin(value, header);

        WriteArrayItem(writer, vector.X);
        WriteArrayItem(writer, vector.Y);

        writer.WriteArrayEnd(token);
    }
}
