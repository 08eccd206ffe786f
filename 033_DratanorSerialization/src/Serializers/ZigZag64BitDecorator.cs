/*
 * The 64-bit counterpart: it turns a long into a ZigZag ulong before the wrapped serializer writes
 * it, and decodes the ulong it reads back into a long.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

internal sealed class ZigZag64BitDecorator : ISerializer
{
    private const long c_int64Msb = unchecked((long)0x8000000000000000UL);
    private readonly ISerializer _tail;

    public ZigZag64BitDecorator(ISerializer tail)
    {
        _tail = tail ?? throw new ArgumentNullException(nameof(tail));
    }

    public WireType WireType => _tail.WireType;

    private static long FromZigZag(ulong zigzagValue)
    {
        long calculated = unchecked((long)zigzagValue);

        // Grab the least significant bit
        long mask = -(calculated & 1);

        // The & long.MaxValue clears the sign bit that the arithmetic shift copies in. Example: 4
        // gives mask 0 and shifted value 2, so the result is 2.
        long result = mask ^ ((calculated >> 1) & long.MaxValue);

        return result;
    }
    private static ulong ToZigZag(long value)
    {
        // value >> 63 is 0 for non-negative values and -1 for negative ones. Example: -3 gives -6
        // ^ -1, which is 5.
        ulong zigzagValue = (ulong)((value << 1) ^ (value >> 63));
        return zigzagValue;
    }
    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        ulong zigzagValue = (ulong)_tail.Read(reader, services).GetValue(null);

        // Convert the ZigZag value to a 32/64 bit signed integer
        return new SimpleMetaObject(FromZigZag(zigzagValue));
    }
    public void Write(object? value, IWriter writer, IWriterServices services)
    {
        ulong zigzagValue = ToZigZag((long)value);
        _tail.Write(zigzagValue, writer, services);
    }
}
