/*
 * Encodes a Rectangle as an array of doubles holding either zero items or four items. An empty
 * rectangle writes zero items; any other writes X, Y, Width and Height in that order. Write sizes
 * the array header from IsEmpty. Read checks for block data before it reads anything, so a
 * zero-item array comes back as Rectangle.Empty. Both methods depend on the same four-item order.
 */
using Dratanor.Library.Geometry;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Adapters;

public sealed class RectangleSerializer : ISerializer<Rectangle>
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
        var rect = Rectangle.Empty;

        var (token, _) = reader.ReadArrayBegin();

        // With a zero-length array this test is false and rect stays Rectangle.Empty; otherwise
        // exactly four items are read.
        if (reader.HasMoreBlockData(token))
        {
            double x = ReadArrayItem(reader);
            double y = ReadArrayItem(reader);
            double width = ReadArrayItem(reader);
            double height = ReadArrayItem(reader);

            rect = new Rectangle(x: x, y: y, width: width, height: height);
        }

        reader.ReadArrayEnd(token);

        return new SimpleMetaObject(rect);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        Rectangle rect = (Rectangle)value;

        // The header length must match the items written below: a 10×20 rectangle at (1,2) gives 4
        // items, [1, 2, 10, 20], while an empty one gives 0 and no items.
        int length = rect.IsEmpty ? 0 : 4;
        var header = new ArrayHeader([length]);

        var token = writer.WriteArrayBegin(value, header);

        if (!rect.IsEmpty)
        {
            WriteArrayItem(writer, rect.X);
            WriteArrayItem(writer, rect.Y);
            WriteArrayItem(writer, rect.Width);
            WriteArrayItem(writer, rect.Height);
        }

        writer.WriteArrayEnd(token);
    }
}
