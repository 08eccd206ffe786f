/*
 * Stores a FontFamily as a length-delimited string and rebuilds it from that string on read.
 */
using System;
using System.Windows.Media;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers
{
    public sealed class FontFamilySerializer : ISerializer<FontFamily>
    {
        public WireType WireType => WireType.LengthDelimited;

        public IMetaObject Read(IReader reader, IReaderServices services)
        {
            return new SimpleMetaObject(new FontFamily(reader.ReadString()));
        }

        public void Write(Object value, IWriter writer, IWriterServices services)
        {
            var fontFamily = (FontFamily)value;
            // Only Source is kept, so the read side builds the family from this string alone.
            writer.WriteString(fontFamily.Source);
        }
    }
}
