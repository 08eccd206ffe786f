/*
 * Encodes a Thickness as an array of doubles. A zero thickness writes an empty array; any other
 * writes four items in Left, Top, Right, Bottom order. Write chooses the header length from
 * IsZero. Read looks for block data first and keeps Thickness.Zero when there is none, so the two
 * sides must agree on both the item count and the order.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Adapters;

public sealed class ThicknessSerializer : ISerializer<Thickness>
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
        var thick = Thickness.Zero;

        var (token, _) = reader.ReadArrayBegin();

        // An empty array skips this block and returns Thickness.Zero; a non-empty one is read as
        // exactly four doubles in left, top, right, bottom order.
        if (reader.HasMoreBlockData(token))
        {
            double left = ReadArrayItem(reader);
            double top = ReadArrayItem(reader);
            double right = ReadArrayItem(reader);
            double bottom = ReadArrayItem(reader);

            thick = new Thickness(left: left, top: top, right: right, bottom: bottom);
        }

        reader.ReadArrayEnd(token);

        return new SimpleMetaObject(thick);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        Thickness thick = (Thickness)value;

        // The header count mirrors the branch below: a thickness of 1,2,3,4 declares 4 items and
        // writes [1, 2, 3, 4], while a zero thickness declares 0 and writes nothing.
        int length = thick.IsZero ? 0 : 4;
        var header = new ArrayHeader([length]);

        var token = writer.WriteArrayBegin(value, header);

        if (!thick.IsZero)
        {
            WriteArrayItem(writer, thick.Left);
            WriteArrayItem(writer, thick.Top);
            WriteArrayItem(writer, thick.Right);
            WriteArrayItem(writer, thick.Bottom);
        }

        writer.WriteArrayEnd(token);
    }
}
