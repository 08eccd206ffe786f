/*
 * Stores a WPF Color as one fixed-width 32-bit integer, with alpha in the high byte, then red,
 * green and blue; Read and Write must keep the same byte order.
 */
using System;
using System.Windows.Media;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers
{
    public sealed class ColorSerializer : ISerializer<Color>
    {
        public WireType WireType => WireType.Fixed32;

        public IMetaObject Read(IReader reader, IReaderServices services)
        {
            var argb = reader.ReadInt32(Int32EncodingHint.Fixed32);
            // Each byte cast keeps only the low 8 bits after the shift, so sign extension from a
            // negative value does no harm.
            var a = (byte)(argb >> 24);
            var r = (byte)(argb >> 16);
            var g = (byte)(argb >>  8);
            var b = (byte)(argb      );
            return new SimpleMetaObject(Color.FromArgb(a, r, g, b));
        }

        public void Write(Object value, IWriter writer, IWriterServices services)
        {
            var color = (Color)value;
            // Opaque red (A=255, R=255, G=0, B=0) packs to 0xFFFF0000, which is negative as an
            // int.
            var argb = (color.A << 24) | (color.R << 16) | (color.G << 8) | (color.B);
            writer.WriteInt32(argb, Int32EncodingHint.Fixed32);
        }
    }
}
