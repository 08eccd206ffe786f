/*
 * Wraps another serializer so that signed 32-bit integers are stored in ZigZag form, which turns
 * small magnitudes of either sign into small unsigned values, and decodes them again on read.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

internal sealed class ZigZag32BitDecorator : ISerializer
{
    private const int c_int32Msb = unchecked((int)0x80000000);
    private readonly ISerializer _tail;

    public ZigZag32BitDecorator(ISerializer tail)
    {
        _tail = tail ?? throw new ArgumentNullException(nameof(tail));
    }

    public WireType WireType => _tail.WireType;

    internal static int FromZigZag(uint zigzagValue)
    {
        int calculated = unchecked((int)zigzagValue);

        // Grab the least significant bit
        int mask = -(calculated & 1);

        // The right shift keeps the sign, so the mask with int.MaxValue clears the top bit.
        // Example: 3 gives mask -1 and shifted value 1, and -1 ^ 1 is -2.
        int result = mask ^ ((calculated >> 1) & int.MaxValue);

        return result;
    }
    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        uint zigzagValue = (uint)_tail.Read(reader, services).GetValue(null);

        // Convert the ZigZag value to a 32/64 bit signed integer
        return new SimpleMetaObject(FromZigZag(zigzagValue));
    }
    internal static uint ToZigZag(int value)
    {
        // Example: 1 becomes 2, -1 becomes 1, -2 becomes 3, and int.MinValue becomes
        // uint.MaxValue.
        uint zigzagValue = (uint)((value << 1) ^ (value >> 31));
        return zigzagValue;
    }
    public void Write(object? value, IWriter writer, IWriterServices services)
    {
        uint zigzagValue = ToZigZag((int)value);
        _tail.Write(zigzagValue, writer, services);
    }
}
