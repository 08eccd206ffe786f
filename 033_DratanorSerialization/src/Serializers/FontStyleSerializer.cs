/*
 * Maps the three standard font styles to small integer codes written as a varint, and maps the
 * codes back on read; any other value throws in either direction.
 */
using System;
using System.Windows;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers
{
    public sealed class FontStyleSerializer : ISerializer<FontStyle>
    {
        public WireType WireType => WireType.Varint;

        public IMetaObject Read(IReader reader, IReaderServices services)
        {
            var value = reader.ReadInt32();
            // These codes must stay in step with the mapping in Write, or stored styles will come
            // back as the wrong style.
            switch (value) {
            case 0: return new SimpleMetaObject(FontStyles.Normal);
            case 1: return new SimpleMetaObject(FontStyles.Oblique);
            case 2: return new SimpleMetaObject(FontStyles.Italic);
            default:
                // An unknown code fails here instead of falling back to Normal.
                throw new InvalidOperationException($"Unknown FontStyle representation: {value}");
            }
        }

        public void Write(Object value, IWriter writer, IWriterServices services)
        {
            var fontStyle = (FontStyle)value;
            // The throw expression rejects any style that is not one of the three listed here.
            var representation =
                fontStyle == FontStyles.Normal  ? 0 :
                fontStyle == FontStyles.Oblique ? 1 :
                fontStyle == FontStyles.Italic  ? 2 :
            throw new InvalidOperationException($"Unknown FontStyle: {fontStyle}");
            writer.WriteInt32(representation);
        }
    }
}
