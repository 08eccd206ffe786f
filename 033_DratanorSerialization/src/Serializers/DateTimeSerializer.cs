/*
 * Serializes a DateTime as the 64-bit value from DateTime.ToBinary, written with a Fixed64 hint
 * and restored with DateTime.FromBinary.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class DateTimeSerializer : ISerializer<DateTime>
{
    public WireType WireType => WireType.Fixed64;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        DateTime result = DateTime.FromBinary(reader.ReadInt64(Int64EncodingHint.Fixed64));
        return new SimpleMetaObject(result);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        // The pattern match makes a null or non-DateTime value raise a SerializationException
        // naming its runtime type.
        if (value is not DateTime dateTime)
        {
            throw new SerializationException($"Could not cast {value?.GetType()} to {typeof(DateTime)}.");
        }

        // ToBinary packs the Kind together with the ticks, and FromBinary decodes both.
        long binaryValue = dateTime.ToBinary();
        writer.WriteInt64(binaryValue, Int64EncodingHint.Fixed64);
    }
}
