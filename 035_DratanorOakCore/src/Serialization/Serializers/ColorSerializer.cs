/*
 * Packs a Color into one fixed 32-bit integer with alpha in the top byte, followed by red, green
 * and blue. Read unpacks it by shifting each byte back out.
 */
using Grunt.Chromatics;

using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Serializers;

public sealed class ColorSerializer : ISerializer<Color>
{
    public WireType WireType => WireType.Fixed32;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        int argb = reader.ReadInt32(Int32EncodingHint.Fixed);

        // For example, 0x80FF4020 gives a=0x80, r=0xFF, g=0x40, b=0x20; each byte cast keeps only
        // the low 8 bits, so sign bits from the shift are dropped.
        byte a = (byte)(argb >> 24);
        byte r = (byte)(argb >> 16);
        byte g = (byte)(argb >> 8);
        byte b = (byte)argb;

        var color = Color.FromArgb(alpha: a, red: r, green: g, blue: b);

        return new SimpleMetaObject(color);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        Color color = (Color)value;

        int argb = (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;

        writer.WriteInt32(argb, Int32EncodingHint.Fixed);
    }
}
