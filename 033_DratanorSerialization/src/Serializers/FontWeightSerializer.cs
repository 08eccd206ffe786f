/*
 * Stores a FontWeight as its OpenType weight number, written as a varint, and turns the number
 * back into a weight on read.
 */
using System;
using System.Windows;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers
{
    public sealed class FontWeightSerializer : ISerializer<FontWeight>
    {
        public WireType WireType => WireType.Varint;

        public IMetaObject Read(IReader reader, IReaderServices services)
        {
            return new SimpleMetaObject(FontWeight.FromOpenTypeWeight(reader.ReadInt32()));
        }

        public void Write(Object value, IWriter writer, IWriterServices services)
        {
            var fontWeight = (FontWeight)value;
            // For example, FontWeights.Bold gives 700, and reading 700 back through
            // FromOpenTypeWeight yields an equal weight.
            var representation = fontWeight.ToOpenTypeWeight();
            writer.WriteInt32(representation);
        }
    }
}
