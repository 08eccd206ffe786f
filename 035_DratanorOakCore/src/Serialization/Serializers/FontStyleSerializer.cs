/*
 * Maps the three known FontStyles values to the integers 0 (Normal), 1 (Oblique) and 2 (Italic),
 * and maps them back. Read and Write must keep this mapping identical. Each throws
 * InvalidOperationException for any value outside it.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Serializers;

public sealed class FontStyleSerializer : ISerializer<FontStyle>
{
    public WireType WireType => WireType.Int32;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        int representation = reader.ReadInt32();

        // Only 0, 1 and 2 are accepted; an input such as 3 or -1 reaches the default branch and
        // throws, and nothing is returned.
        switch (representation)
        {
            case 0:
                {
                    var entry = FontStyles.Normal;

                    return new SimpleMetaObject(entry);
                }

            case 1:
                {
                    var entry = FontStyles.Oblique;

                    return new SimpleMetaObject(entry);
                }

            case 2:
                {
                    var entry = FontStyles.Italic;

                    return new SimpleMetaObject(entry);
                }

            default:
                {
                    throw new InvalidOperationException(message: $"Unknown FontStyle representation: {representation}");
                }
        }
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        FontStyle font = (FontStyle)value;

        int representation;

        // Each known style is compared in turn using FontStyle's equality operator; a style equal
        // to none of the three cannot be written and throws before anything reaches the writer.
        if (font == FontStyles.Normal)
        {
            representation = 0;
        }
        else if (font == FontStyles.Oblique)
        {
            representation = 1;
        }
        else if (font == FontStyles.Italic)
        {
            representation = 2;
        }
        else
        {
            throw new InvalidOperationException(message: $"Unknown FontStyle: {font}");
        }

        writer.WriteInt32(representation);
    }
}
