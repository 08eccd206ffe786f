/*
 * Stores a FontWeight as its plain Weight integer and rebuilds it by passing the integer it reads
 * to the FontWeight constructor; this class itself does no range checks.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Serializers;

public sealed class FontWeightSerializer : ISerializer<FontWeight>
{
    public WireType WireType => WireType.Int32;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        int number = reader.ReadInt32();

        var font = new FontWeight(number);

        return new SimpleMetaObject(font);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        FontWeight font = (FontWeight)value;

        int number = font.Weight;

        writer.WriteInt32(number);
    }
}
